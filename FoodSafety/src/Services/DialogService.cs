/*
 * Shows loading indicators, toasts and confirmation dialogs through Acr.UserDialogs and the toast
 * plugin. Loading and toast display are posted to the main thread, and error toasts play a sound.
 */
using Acr.UserDialogs;
using FoodSafety.Services.Interfaces;
using Plugin.Toasts;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FoodSafety.Services
{
    public class DialogService : IDialogService
    {
        private readonly IUserDialogs _userDialogs;
        private readonly ISoundService _soundService;
        private readonly IToastNotificator _toastNotificator;

        public DialogService(ISoundService soundService, IToastNotificator toastNotificator)
        {
            _soundService = soundService;
            _toastNotificator = toastNotificator;
            _userDialogs = UserDialogs.Instance;
        }

        public void ShowLoading(string title, MaskType maskType)
        {
            // Posted to the UI thread, so the method returns before the indicator appears.
            Device.BeginInvokeOnMainThread(() => _userDialogs.ShowLoading(title, maskType));
        }
        
        public void ShowMessage(string title, string message, ToastNotificationType toastNotificationType)
        {
            // The error sound plays before the toast is requested. Every toast lasts three
            // seconds.
            if (toastNotificationType == ToastNotificationType.Error)
            {
                _soundService.PlayErrorSound();
            }

            var notifyActionTask = _toastNotificator.Notify(toastNotificationType, title, message, TimeSpan.FromSeconds(3));

            if(notifyActionTask != null)
            {
                // The toast task is awaited on the main thread, not by the caller, so ShowMessage
                // returns without waiting for it.
                Device.BeginInvokeOnMainThread(async () => await notifyActionTask);
            }
        }

        public async Task<bool> ConfirmAsync(string title, string message, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback = null)
        {
            var result = await _userDialogs.ConfirmAsync(message, title, buttonConfirmText, buttonCancelText);
            // The callback gets the same confirm result that the method returns.
            afterHideCallback?.Invoke(result);

            return result;
        }
    }
}
