using System;
using System.Runtime.CompilerServices;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Reports an error and stores it in the user database with where it happened.
    /// </summary>
    public interface ILoggingService
    {
        void Error(Exception exception,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0, string userName = "");
    }
}
