using Xunit;

// The programs under test keep static state (IoC, messenger, Forms, the Android stand-in).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
