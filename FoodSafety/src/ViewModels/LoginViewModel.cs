/*
 * Drives the sign-in page: it holds the typed username, password, remember-me flag and chosen
 * language, and turns a sign-in into a session. LoginCommandHandler opens the user's local
 * database, asks the authentication service to validate, reads the user back, checks the roles,
 * puts user and configuration in the context (and in storage with remember-me), then sets the list
 * page chosen by role as the navigation root. A rejected or failed sign-in clears the database
 * path set at its start. The language setter writes storage and context and raises every text
 * property so the page redraws in the new language.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Common.Enums;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Plugin.Toasts;
using Unity;
using Xamarin.Forms;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// Sign-in page. Online the credentials are checked by syncing the user's database with the
    /// server; offline only a user who signed in on this device before gets in. The user's roles
    /// pick the first page as at start-up, and remember-me keeps the user for the next start.
    /// </summary>
    public class LoginViewModel : BaseViewModel, ILoginViewModel
    {
        #region Fields

        private readonly IApplicationContextService _applicationContextService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly IGeneralDataService _generalDataService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        private readonly ISQLiteManagerService _sqLiteManagerService;
        private readonly IStorageService _storageService;
        private readonly IUnityContainer _unityContainer;
        private bool _isRememberMe;
        private string _password;
        /// <summary>
        /// Once set through the property, it matches the context and storage values.
        /// </summary>
        private SelectedLanguage _selectedLanguage;
        private string _username;

        #endregion

        #region Constructors

        public LoginViewModel(IDialogService dialogService, IDisplayTextService displayTextService,
            IApplicationContextService applicationContextService, IAuthenticationService authenticationService,
            IStorageService storageService, IGeneralDataService generalDataService,
            ISQLiteManagerService sqLiteManagerService, IDeviceInfoService deviceInfoService,
            INavigationService navigationService, IUnityContainer unityContainer, ILoggingService loggingService)
            : base(dialogService, displayTextService, applicationContextService)
        {
            _dialogService = dialogService;
            _displayTextService = displayTextService;
            _applicationContextService = applicationContextService;
            _authenticationService = authenticationService;
            _storageService = storageService;
            _generalDataService = generalDataService;
            _sqLiteManagerService = sqLiteManagerService;
            _deviceInfoService = deviceInfoService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _loggingService = loggingService;

            // The language command takes the chosen SelectedLanguage as its parameter.
            LoginCommand = new AsyncRelayCommand(LoginCommandHandler);
            ChangeLanguageCommand = new AsyncRelayCommand(ChangeLanguageCommandHandler);

            // The button is disabled while a sign-in runs.
            PropertyChanged += (sender, args) =>
            {
                // IsLoginButtonEnabled is derived from IsBusy, which the base raises; only that
                // notification is relayed, all others pass untouched.
                if (args.PropertyName == nameof(IsBusy))
                {
                    OnPropertyChanged(nameof(IsLoginButtonEnabled));
                }
            };
        }

        #endregion

        #region Properties

        public override string PageTitle
        {
            get => _displayTextService.Login;
            // The title always comes from display text, so setting it does nothing.
            set { }
        }

        public AsyncRelayCommand LoginCommand { get; }

        public AsyncRelayCommand ChangeLanguageCommand { get; }

        public string Username
        {
            get => _username;
            set
            {
                _username = value;
                OnPropertyChanged(nameof(Username));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public bool IsRememberMe
        {
            get => _isRememberMe;
            set
            {
                _isRememberMe = value;
                OnPropertyChanged(nameof(IsRememberMe));
            }
        }

        public bool IsLoginButtonEnabled => !IsBusy;

        /// <summary>
        /// The language is kept in storage and in the context, where the display texts follow it;
        /// every text on this page is raised again.
        /// </summary>
        public SelectedLanguage SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                _selectedLanguage = value;
                // The context is set before the notifications below, so each text getter already
                // reads the new language when the page asks for it again.
                _applicationContextService.SelectedLanguage = value;
                _storageService.SelectedLanguage = value;
                OnPropertyChanged(nameof(SelectedLanguage));
                OnPropertyChanged(nameof(EnglishFontAttributes));
                OnPropertyChanged(nameof(SpanishFontAttributes));
                OnPropertyChanged(nameof(PageTitle));
                OnPropertyChanged(nameof(UsernameLabelText));
                OnPropertyChanged(nameof(PasswordLabelText));
                OnPropertyChanged(nameof(RememberMeLabelText));
                OnPropertyChanged(nameof(LoginButtonText));
                OnPropertyChanged(nameof(SelectLanguageLabelText));
                // Raised too, because its format string is a display text.
                OnPropertyChanged(nameof(ApplicationVersion));
            }
        }

        /// <summary>
        /// Bold marks the current language; any other enum value leaves both labels unbold.
        /// </summary>
        public FontAttributes EnglishFontAttributes =>
            SelectedLanguage == SelectedLanguage.English ? FontAttributes.Bold : FontAttributes.None;

        public FontAttributes SpanishFontAttributes =>
            SelectedLanguage == SelectedLanguage.Spanish ? FontAttributes.Bold : FontAttributes.None;

        public string UsernameLabelText => _displayTextService.Username;

        public string PasswordLabelText => _displayTextService.Password;

        public string RememberMeLabelText => _displayTextService.RememberMe;

        public string LoginButtonText => _displayTextService.Login;

        public string SelectLanguageLabelText => _displayTextService.SelectLanguage;

        /// <summary>
        /// The version and build number are the first and second format arguments; without a device
        /// info service both are null, which string.Format writes as empty text.
        /// </summary>
        public string ApplicationVersion =>
            string.Format(_displayTextService.Version, _deviceInfoService?.ApplicationVersion(), _deviceInfoService?.BuildNumber());

        #endregion

        #region Methods

        /// <summary>
        /// Starts with empty fields in the language kept from the last run.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                BeginBusy();
                // Both fields are cleared on every call, so after a logout, which calls this, the
                // previous user's entries are gone.
                Username = string.Empty;
                Password = string.Empty;
                // Goes through the property setter, so the stored value is written back to context
                // and storage and every text is raised.
                SelectedLanguage = _storageService.SelectedLanguage;
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task LoginCommandHandler()
        {
            if (IsBusy)
            {
                // These checks run before BeginBusy, so an empty field shows its error without
                // setting busy.
                return;
            }

            // A field of only spaces counts as empty.
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterUsernamePassword, ToastNotificationType.Error);
                return;
            }

            try
            {
                BeginBusy();
                // Only the username is trimmed; the password is encoded exactly as typed, spaces
                // included. Example: "ab" is the UTF-8 bytes 0x61 0x62, which Base64 makes "YWI=".
                var userName = Username.Trim();
                // Passwords are stored and sent as Base64 of their UTF-8 text, never as typed.
                var encodedPassword = Convert.ToBase64String(Encoding.UTF8.GetBytes(Password));

                // The user's database is opened first: the sign-in syncs it, and the user's roles
                // are read from it.
                _applicationContextService.UserDatabasePath = _sqLiteManagerService.CreateUserDatabase(userName);
                // Its result is not read here; whether the sign-in went through is judged by the
                // GetUserDetails lookup below.
                await _authenticationService.IsValidUser(userName, encodedPassword);

                var user = _authenticationService.GetUserDetails(userName, encodedPassword);
                if (user == null)
                {
                    // The database path set above is cleared before the error is shown.
                    _applicationContextService.UserDatabasePath = string.Empty;
                    _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidUsernamePassword, ToastNotificationType.Error);
                    return;
                }

                // The same role rule as at start-up: two or more roles, or the user role, open the
                // applications; the inspection role alone opens the inspections.
                var opensApplications = user.Roles?.Count > 1 || user.Roles?.Contains("Food Safety User") == true;
                // Example: roles {"Food Safety Inspection"} give count 1 and no user role, so
                // opensApplications is false, but this check passes and the inspections open. Any
                // two roles open the applications. Null roles make both lifted comparisons false,
                // so the no-roles message shows.
                if (!opensApplications && user.Roles?.Contains("Food Safety Inspection") != true)
                {
                    _applicationContextService.UserDatabasePath = string.Empty;
                    _dialogService.ShowMessage(PageTitle, _displayTextService.NoRolesAssigned, ToastNotificationType.Error);
                    return;
                }

                var configuration = _generalDataService.GetConfiguration();
                _applicationContextService.LoggedInUser = user;
                _applicationContextService.Configuration = configuration;
                // Without remember-me, storage is set to null, so nothing from an earlier
                // remembered sign-in is kept for the next start.
                _storageService.UserDetailEntity = IsRememberMe ? user : null;
                _storageService.Configuration = IsRememberMe ? configuration : null;

                // The page is built once the user is signed in, so its texts come from the user's
                // translation table.
                IView firstView = opensApplications
                    ? (IView)_unityContainer.Resolve<IListApplicationView>()
                    : _unityContainer.Resolve<IListInspectionView>();
                // The chosen page replaces the root before it is initialized, as on logout.
                _navigationService.SetRoot(firstView);
                await firstView.Initialize();
            }
            catch (Exception exception)
            {
                // Any failure after the database path was set clears it again, as for rejected
                // credentials.
                _applicationContextService.UserDatabasePath = string.Empty;
                // Logged with the username as typed, before trimming.
                _loggingService.Error(exception, userName: Username);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task ChangeLanguageCommandHandler(object arg)
        {
            // Any other argument is ignored; the setter does all the storage and redraw work.
            // Unlike the login command, this does not check IsBusy.
            if (arg is SelectedLanguage language)
            {
                SelectedLanguage = language;
            }
        }

        #endregion
    }
}
