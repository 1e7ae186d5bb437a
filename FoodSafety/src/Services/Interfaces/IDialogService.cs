using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Toasts;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Loading indicator, toast messages and confirmation prompts.
    /// </summary>
    public interface IDialogService
    {
        void ShowLoading(string title, MaskType maskType);

        /// <summary>
        /// Shows a toast; a message given without a type is an error.
        /// </summary>
        void ShowMessage(string title, string message, ToastNotificationType toastNotificationType = ToastNotificationType.Error);

        Task<bool> ConfirmAsync(string title, string message, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback = null);
    }
}
