// Stand-in for Toasts.Forms.Plugin (short notifications shown by the phone). There is no screen:
// each toast is recorded and printed, and it counts as dismissed without a tap.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    public enum ToastNotificationType
    {
        Info,
        Success,
        Warning,
        Error
    }

    public interface IToastNotificator
    {
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration);
    }

    public class ToastNotificator : IToastNotificator
    {
        private static readonly List<Toast> Toasts = new List<Toast>();

        /// <summary>Every toast notified so far, oldest first.</summary>
        public static IReadOnlyList<Toast> Shown
        {
            get { lock (Toasts) return Toasts.ToArray(); }
        }

        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration)
        {
            lock (Toasts)
                Toasts.Add(new Toast(type, title, description));
            Console.WriteLine($"[Toast {type}] {title}: {description}");
            return Task.FromResult(false);
        }
    }

    public class Toast
    {
        public Toast(ToastNotificationType type, string title, string description)
        {
            Type = type;
            Title = title;
            Description = description;
        }

        public ToastNotificationType Type { get; }
        public string Title { get; }
        public string Description { get; }
    }
}
