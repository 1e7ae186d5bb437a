/*
 * Handles the login screen. On start it asks for a server address when none is stored. The login
 * command checks that both fields are filled and runs the request behind a busy indicator. On
 * success it tags the analytics session with the user and company, then moves to the main screen.
 * Success is read from SessionController after the request finishes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Entities;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Services;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;

namespace FoodSafety.Core.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private readonly IIndicatorService indicator;
        private LoginEntity loginEntity;
        private IMvxMessenger messenger;
        private string userName;
        private string password;

        private IRequestServerUrl requestServerUrl;

        public IMvxMessenger Messenger { get { return messenger = messenger ?? Mvx.Resolve<IMvxMessenger>(); } }

        public IRequestServerUrl RequestServerUrl
        {
            get
            {
                return requestServerUrl = requestServerUrl ?? Mvx.Resolve<IRequestServerUrl>();
            }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public bool IsBusy { get; set; }
        public string ErrorMessage { get; set; } 
        public ICommand LoginCommand
        {
            get
            {
                // A new command object is built on each read of this property; IsBusy brackets the
                // awaited login.
                return new MvxCommand(async () =>
                {
                    IsBusy = true;
                    await DoLoginCommandTask();
                    IsBusy = false;
                });
            }
        }
        public LoginViewModel(IIndicatorService indicator)
        {
            this.indicator = indicator;
        }

        public override void Start()
        {
            base.Start();

            var settingStorage = Mvx.Resolve<ISecurePersistance>();
                // A missing or empty "serverData" entry means no server is configured, so the user
                // is asked for one before logging in.
                var serverData = settingStorage.Value("serverData");

            if (string.IsNullOrEmpty(serverData))
            {
                RequestServerUrl.Show(this);
            }
        }

        private async Task DoLoginCommandTask()
        {
            // An empty user name or password stops here with a message; no indicator is shown and
            // no request is made.
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
            {
                Messenger.Publish(new BadUserNameOrPasswordMessage(this));
                return;
            }

            // The loading flag and indicator are set before the request and cleared after it, in
            // reverse order.
            SessionController.Instance.IsLoading = true;
            indicator.ShowIndicator("Logging in", "Loading...");
            loginEntity = new LoginEntity();
            await loginEntity.LoginRequest(UserName, Password, Messenger);

            indicator.HideIndicator();
            SessionController.Instance.IsLoading = false;

            // On failure the method simply ends, leaving the login screen in place.
            if (SessionController.Instance.IsLoggedIn)
            {
                // The AppCenter user id is the name as typed, while the custom properties use the
                // names that SessionController holds after login.
                AppCenter.SetUserId(UserName);
                var properties = new CustomProperties()
                    .Set("User", SessionController.Instance.UserName)
                    .Set("Company", SessionController.Instance.Company);
                AppCenter.SetCustomProperties(properties);

                ShowViewModel<MainViewModel>();

                // The login event is tracked only after navigation to the main screen has been
                // requested.
                Utilities.AnalyticsUtilities.TrackEvent("Login");
            }
        }
    }
}
