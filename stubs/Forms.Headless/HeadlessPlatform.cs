// Stands in for a phone platform's Xamarin.Forms host (Forms.Init, LoadApplication and what the
// renderers do for pages and dialogs): pages are "shown" by enabling them, raising Appearing and
// Disappearing and printing them; alerts and action sheets are printed and answered with the
// button a caller queued. Start programs and tests drive the app through HeadlessPlatform.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Headless;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>The platform project's Forms.Init, on the headless platform.</summary>
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            HeadlessPlatform.Init();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Headless
{
    public static class HeadlessPlatform
    {
        private static readonly object Subscriber = new object();
        private static readonly List<string> ShownLines = new List<string>();
        private static readonly ConditionalWeakTable<Element, object> Hooked = new ConditionalWeakTable<Element, object>();
        private static List<Page> _chain = new List<Page>();
        private static int _modalCount;
        private static int _stackCount;
        private static string _title;
        private static bool _initialized;

        /// <summary>The run's data folder: FOODSAFETY_DATA, else ./data.</summary>
        public static string DataFolder =>
            Environment.GetEnvironmentVariable("FOODSAFETY_DATA") is string folder && folder.Length > 0 ? folder : "data";

        /// <summary>Where shown pages, dialogs and errors are printed (null: not printed).</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>Buttons the user will press, in order, for the next alerts and action sheets.</summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>Everything shown so far, one line each: "[page root] Title (Type)", "[alert] ...".</summary>
        public static string[] Shown
        {
            get { lock (ShownLines) return ShownLines.ToArray(); }
        }

        public static Application Application { get; private set; }

        /// <summary>The page on screen: the top modal page, else the main page's current page.</summary>
        public static Page CurrentPage => _chain.LastOrDefault();

        public static void Init()
        {
            lock (Subscriber)
            {
                if (_initialized)
                    return;

                Device.PlatformServices = new HeadlessPlatformServices();
                Device.Info = new HeadlessDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IDeserializer, Deserializer>();
                MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, OnAlert);
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, OnActionSheet);
                UiThread.Start();
                _initialized = true;
            }
        }

        /// <summary>Puts the application on screen, as a platform's LoadApplication does, and starts it.</summary>
        public static void LoadApplication(Application application)
        {
            Run(() =>
            {
                Application = application;
                _chain = new List<Page>();
                application.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(Application.MainPage))
                        UiThread.Post(Refresh);
                };
                application.ModalPushed += (sender, args) => UiThread.Post(Refresh);
                application.ModalPopped += (sender, args) => UiThread.Post(Refresh);
                Refresh();
                application.SendStart();
            });
        }

        /// <summary>Queues the buttons the user will press on the next dialogs.</summary>
        public static void Answer(params string[] buttons)
        {
            foreach (var button in buttons)
                Answers.Enqueue(button);
        }

        /// <summary>Records and prints one thing the user sees.</summary>
        public static void Show(string kind, string text)
        {
            var line = "[" + kind + "] " + text;
            lock (ShownLines)
                ShownLines.Add(line);
            Output?.WriteLine(line);
        }

        /// <summary>Forgets what was shown and the queued answers.</summary>
        public static void Reset()
        {
            lock (ShownLines)
                ShownLines.Clear();
            while (Answers.TryDequeue(out _))
            {
            }
        }

        /// <summary>Runs the action on the UI thread, then waits until the UI thread is idle.</summary>
        public static void Run(Action action) => Run<object>(() =>
        {
            action();
            return null;
        });

        public static T Run<T>(Func<T> function)
        {
            if (UiThread.IsCurrent)
                return function();

            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                UiThread.Post(() =>
                {
                    try { result = function(); }
                    catch (Exception exception) { error = exception; }
                    finally { done.Set(); }
                });
                done.Wait();
            }

            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            WaitIdle();
            return result;
        }

        /// <summary>Starts the work on the UI thread and waits for it to end (not from the UI thread).</summary>
        public static void Run(Func<Task> work)
        {
            Run<Task>(work).GetAwaiter().GetResult();
            WaitIdle();
        }

        public static void WaitIdle()
        {
            if (!UiThread.WaitIdle(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("The UI thread stayed busy.");
        }

        /// <summary>Waits until the condition, checked on the UI thread when it is idle, holds.</summary>
        public static bool WaitUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            while (!Run(condition))
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(20);
            }

            return true;
        }

        /// <summary>Shows what is now on screen: what a renderer does when pages change.</summary>
        private static void Refresh()
        {
            var app = Application;
            var modals = app?.NavigationProxy.ModalStack;
            var chain = new List<Page>();
            for (var page = modals?.LastOrDefault() ?? app?.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);

            foreach (var page in chain)
            {
                if (Hooked.TryGetValue(page, out _))
                    continue;
                Hooked.Add(page, null);
                page.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(Page.Title))
                        UiThread.Post(Refresh);
                };
                if (page is NavigationPage navigationPage)
                {
                    navigationPage.Pushed += (sender, args) => UiThread.Post(Refresh);
                    navigationPage.Popped += (sender, args) => UiThread.Post(Refresh);
                    navigationPage.PoppedToRoot += (sender, args) => UiThread.Post(Refresh);
                }
            }

            var old = _chain;
            _chain = chain;
            foreach (var page in Enumerable.Reverse(old).Where(p => !chain.Contains(p)))
                page.SendDisappearing();
            foreach (var page in chain)
            {
                Enable(page);
                page.SendAppearing();
            }

            var leaf = chain.LastOrDefault();
            var modalCount = modals?.Count ?? 0;
            var stackCount = chain.OfType<NavigationPage>().LastOrDefault()?.Navigation.NavigationStack.Count ?? 0;
            var how = leaf == old.LastOrDefault() ? "title"
                : old.Count == 0 || (modalCount == _modalCount && chain.FirstOrDefault() != old[0]) ? "root"
                : modalCount > _modalCount || (modalCount == _modalCount && stackCount > _stackCount) ? "pushed"
                : "back to";
            _modalCount = modalCount;
            _stackCount = stackCount;
            if (leaf == null || (how == "title" && leaf.Title == _title))
                return;

            _title = leaf.Title;
            Show("page " + how, (string.IsNullOrEmpty(leaf.Title) ? "" : leaf.Title + " ") + "(" + leaf.GetType().Name + ")");
        }

        private static void Enable(Element element)
        {
            if (element is VisualElement visualElement)
                visualElement.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }

        private static void OnAlert(Page page, AlertArguments arguments)
        {
            var answer = Answers.TryDequeue(out var button) ? button : arguments.Cancel;
            Show("alert", $"{arguments.Title}: {arguments.Message} [{arguments.Accept}|{arguments.Cancel}] -> {answer}");
            arguments.SetResult(arguments.Accept != null && answer == arguments.Accept);
        }

        private static void OnActionSheet(Page page, ActionSheetArguments arguments)
        {
            var answer = Answers.TryDequeue(out var button) ? button : arguments.Cancel;
            var buttons = new[] { arguments.Destruction }.Concat(arguments.Buttons).Concat(new[] { arguments.Cancel }).Where(b => b != null);
            Show("action sheet", $"{arguments.Title} [{string.Join("|", buttons)}] -> {answer}");
            arguments.SetResult(answer);
        }
    }
}
