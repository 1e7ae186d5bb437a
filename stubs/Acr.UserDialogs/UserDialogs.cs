// Stand-in for Acr.UserDialogs (loading indicator and confirm dialog). There is no screen: each
// dialog is printed, and a confirm dialog waits for the answer a caller gives with Answer (an
// answer given before the dialog opens is queued for it).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
    }

    public class UserDialogs : IUserDialogs
    {
        private static readonly Queue<bool> Answers = new Queue<bool>();
        private static readonly Queue<TaskCompletionSource<bool>> Waiting = new Queue<TaskCompletionSource<bool>>();

        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>The loading text shown last, or null.</summary>
        public static string LoadingTitle { get; private set; }

        /// <summary>The confirm dialogs open and waiting for an answer.</summary>
        public static int PendingConfirms
        {
            get { lock (Answers) return Waiting.Count; }
        }

        /// <summary>Presses OK (true) or Cancel (false) on the oldest open confirm dialog, or on the next one.</summary>
        public static void Answer(bool ok)
        {
            Console.WriteLine("[Confirm] pressed " + (ok ? "OK" : "Cancel"));
            TaskCompletionSource<bool> dialog = null;
            lock (Answers)
            {
                if (Waiting.Count > 0)
                    dialog = Waiting.Dequeue();
                else
                    Answers.Enqueue(ok);
            }
            dialog?.TrySetResult(ok);
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            LoadingTitle = title;
            Console.WriteLine("[Loading] " + title);
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            Console.WriteLine($"[Confirm] {title}: {message} [{okText}] [{cancelText}]");
            lock (Answers)
            {
                if (Answers.Count > 0)
                    return Task.FromResult(Answers.Dequeue());
                var dialog = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                Waiting.Enqueue(dialog);
                return dialog.Task;
            }
        }
    }
}
