using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

using FoodSafety.Core.Messages;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid.Utility;

using Microsoft.AppCenter.Crashes;

using System;


namespace FoodSafety.Droid.Views
{
    /// <summary>
    /// Class for the loginview.
    /// </summary>
    [Activity(Label = "@string/app_name", NoHistory = true, Theme = "@style/OrangeTheme")]
    public class LoginView : BaseView
    {
        #region Intercept login failures

        // messenger related
        IMvxMessenger messenger;

        // tokens to recieve different messages from core
        MvxSubscriptionToken loginFailToken;
        /// <summary>
        /// All five subscriptions are created in OnResume and released in OnPause, so login
        /// feedback is shown only while this screen is in front.
        /// </summary>
        MvxSubscriptionToken noConnectionFailToken;
        MvxSubscriptionToken badUserNameOrPasswordToken;
        MvxSubscriptionToken serverFoundToken;
        MvxSubscriptionToken serverNotFoundToken;

        /// <summary>
        /// The LoginViewModel.
        /// </summary>
        public new LoginViewModel LoginViewModel
        {
            get
            {
                // Assumes the attached ViewModel is a LoginViewModel.
                return (LoginViewModel)ViewModel;
            }
        }

        /// <summary>
        /// Method for getting the messenger.
        /// </summary>
        protected IMvxMessenger Messenger
        {
            get
            {
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

        /// <summary>
        /// OnCreate-method that sets content view layout to Login.
        /// </summary>
        /// <param name="bundle">Bundle with savedInstanceState.</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            // The layout is set after base.OnCreate so the view model is already attached when
            // bindings are made.
            SetContentView(Resource.Layout.Login);
        }

        /// <summary>
        /// Sub to messages.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // With SubscribeOnMainThread the handlers run on the UI thread. Each token must be
            // kept, or the subscription can be dropped.
            loginFailToken = Messenger.SubscribeOnMainThread<LoginErrorMessage>(OnLoginFailed);
            noConnectionFailToken = Messenger.SubscribeOnMainThread<ConnectionErrorMessage>(OnConnectionError);
            badUserNameOrPasswordToken = Messenger.SubscribeOnMainThread<BadUserNameOrPasswordMessage>(OnBadUserNameOrPassword);
            serverFoundToken = Messenger.SubscribeOnMainThread<ServerFoundMessage>(OnServerFound);
            serverNotFoundToken = Messenger.SubscribeOnMainThread<ServerNotFoundMessage>(OnServerNotFound);

        }

        /// <summary>
        /// Unsub to the messages.
        /// </summary>
        protected override void OnPause()
        {
            // Each Unsubscribe uses the same message type as its Subscribe. The tokens are cleared
            // afterwards so OnResume always starts fresh.
            Messenger.Unsubscribe<LoginErrorMessage>(loginFailToken);
            Messenger.Unsubscribe<ConnectionErrorMessage>(noConnectionFailToken);
            Messenger.Unsubscribe<BadUserNameOrPasswordMessage>(badUserNameOrPasswordToken);
            Messenger.Unsubscribe<ServerFoundMessage>(serverFoundToken);
            Messenger.Unsubscribe<ServerNotFoundMessage>(serverNotFoundToken);

            loginFailToken = null;
            noConnectionFailToken = null;
            badUserNameOrPasswordToken = null;
            serverFoundToken = null;
            serverNotFoundToken = null;
            base.OnPause();
        }

        /// <summary>
        /// When the login fails a message is shown to the user.
        /// </summary>
        /// <param name="message">The login error message.</param>
        void OnLoginFailed(LoginErrorMessage message)
        {
            // A dialog is not shown on an activity that is finishing, because it has no window
            // left to attach to.
            if (!IsFinishing)
            {
                // The dialog shows the server's message. The fallback text is used only when
                // there is none.
                string responseMessage = message.Message;

                RunOnUiThread(() =>
                {
                    var builder = new AlertDialog.Builder(this, global::FoodSafety.Droid.Resource.Style.OrangeTheme);
                    builder.SetTitle("Login failed");
                    builder.SetMessage(responseMessage ?? "Unable to login");
                    var alert = builder.Create();
                    alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                    alert.Show();
                });
            }
        }

        /// <summary>
        /// When the connection fails a message is shown to the user.
        /// </summary>
        /// <param name="message">The connection error message.</param>
        void OnConnectionError(ConnectionErrorMessage message)
        {

            if (!IsFinishing)
            {
                {
                    RunOnUiThread(() =>
                    {
                        var builder = new AlertDialog.Builder(this, global::FoodSafety.Droid.Resource.Style.OrangeTheme);
                        builder.SetTitle("Connection problem");
                        builder.SetMessage("Unable to contact the server");
                        var alert = builder.Create();
                        alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                        alert.Show();
                    });
                }
            }
        }
        /// <summary>
        /// Shows a message when the username or password is missing.
        /// </summary>
        /// <param name="message">The BadUserNameOrPasswordMessage.</param>
        void OnBadUserNameOrPassword(BadUserNameOrPasswordMessage message)
        {
            if (!IsFinishing)
            {
                // A short toast is enough because the user only needs to fill in the empty field.
                RunOnUiThread(() => Toast.MakeText(this, "You forgot to enter your username or password", ToastLength.Short).Show());
            }
        }
        /// <summary>
        /// Show toast msg if server url is valid.
        /// </summary>
        /// <param name="message">The ServerFoundMessage.</param>
        void OnServerFound(ServerFoundMessage message)
        {

            RunOnUiThread(() =>
            {
                Toast.MakeText(this, "Server found", ToastLength.Long).Show();


                try
                {
                    // If the view model or its RequestServerUrl is null, the resulting
                    // NullReferenceException is only traced and the toast is still shown.
                    LoginViewModel.RequestServerUrl.EnablePositiveButton();
                }
                catch (NullReferenceException e)
                {
                    Cirrious.CrossCore.Mvx.Trace(e.StackTrace);
                }
            });
        }

        /// <summary>
        /// Show toast msg if server url is not valid.
        /// </summary>
        /// <param name="message">The ServerNotFoundMessage.</param>
        void OnServerNotFound(ServerNotFoundMessage message)
        {
            if (!IsFinishing)
            {
                RunOnUiThread(() => Toast.MakeText(this, "Unable to reach server", ToastLength.Long).Show());
            }
        }
        #endregion
    }
}
