using System;

namespace FoodSafety.Common
{
    /// <summary>
    /// An error whose message is meant for the user: it is shown as it is and not logged.
    /// </summary>
    public class CustomException : Exception
    {
        public CustomException(string message) : base(message)
        {
        }
    }
}
