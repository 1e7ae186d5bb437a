/*
 * Drives the list of application details: it loads the list, shows the last sync time, shows an
 * inspection toolbar item to users with the inspection role and routes toolbar and row taps to
 * other views. Initialize first offers an update when the server build number is higher than the
 * device's, then loads the list; the sync command reruns Initialize after syncing. Each command
 * handler returns at once when busy, otherwise marks itself busy, resolves the target view from
 * the container, navigates to it and then initializes it. Any exception is logged and shown as an
 * error toast, and language changes on the shared context re-raise the visible texts.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using Plugin.Toasts;
using System.ComponentModel;

namespace FoodSafety.ViewModels
{
    using FoodSafety.Views.Interfaces;
    using Unity;

    public class ListApplicationViewModel : BaseViewModel, IListApplicationViewModel
    {
        #region Fields

        /// <summary>
        /// Shared context read for the logged-in user, server configuration, sync flags and
        /// selected language, and observed for language changes.
        /// </summary>
        private readonly IApplicationContextService _applicationContextService;
        private readonly IApplicationService _applicationService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly IGeneralDataService _generalDataService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;
        private ObservableCollection<ApplicationDetailEntity> _applicationDetailList;

        /// <summary>
        /// Set by Initialize from the logged-in user's roles.
        /// </summary>
        private bool _isInspectionToolbarItemVisible;
        /// <summary>
        /// Filled by Initialize through Helpers from the application context, so it is refreshed
        /// after every sync.
        /// </summary>
        private string _lastSyncTime;

        #endregion

        #region Constructors

        public ListApplicationViewModel(IDialogService dialogService, IApplicationService applicationService,
            INavigationService navigationService, IUnityContainer unityContainer,
            IAuthenticationService authenticationService, IDisplayTextService displayTextService,
            ILoggingService loggingService, IApplicationContextService applicationContextService,
            IGeneralDataService generalDataService, IDeviceInfoService deviceInfoService) : base(dialogService,
            displayTextService, applicationContextService)
        {
            _applicationService = applicationService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _authenticationService = authenticationService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _dialogService = dialogService;
            _applicationContextService = applicationContextService;
            _generalDataService = generalDataService;
            _deviceInfoService = deviceInfoService;

            LogoutCommand = new AsyncRelayCommand(LogoutCommandHandler);
            CreateApplicationCommand = new AsyncRelayCommand(CreateApplicationCommandHandler);
            PDFReportCommand = new AsyncRelayCommand(PDFReportCommandHandler);
            SyncCommand = new AsyncRelayCommand(SyncCommandHandler);
            ListOfInspectionCommand = new AsyncRelayCommand(ListOfInspectionCommandHandler);
            ApplicationDetailCommand = new AsyncRelayCommand(ApplicationDetailCommandHandler);

            // The subscription is made here for the life of the view model. Only a language change
            // is handled, and it re-raises the title and the toolbar and button texts.
            _applicationContextService.PropertyChanged += ApplicationContextService_OnPropertyChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Always read from the display text service in the current language; assignments are
        /// discarded.
        /// </summary>
        public override string PageTitle
        {
            get => _displayTextService.ListOfApplicationDetail;
            set { }
        }

        //Commands
        public AsyncRelayCommand LogoutCommand { get; }

        public AsyncRelayCommand CreateApplicationCommand { get; }

        public AsyncRelayCommand SyncCommand { get; }

        public AsyncRelayCommand ListOfInspectionCommand { get; }

        public AsyncRelayCommand ApplicationDetailCommand { get; }
        public AsyncRelayCommand PDFReportCommand { get; }

        public string LastSyncTime
        {
            get => _lastSyncTime;
            set
            {
                _lastSyncTime = value;
                OnPropertyChanged(nameof(LastSyncTime));
            }
        }

        //List
        public ObservableCollection<ApplicationDetailEntity> ApplicationDetailList
        {
            get => _applicationDetailList;
            set
            {
                _applicationDetailList = value;
                OnPropertyChanged(nameof(ApplicationDetailList));
            }
        }

        public bool IsInspectionToolbarItemVisible
        {
            get => _isInspectionToolbarItemVisible;
            set
            {
                _isInspectionToolbarItemVisible = value;
                OnPropertyChanged(nameof(IsInspectionToolbarItemVisible));
            }
        }

        //Texts
        public string DsaRanchText => _displayTextService.DsaRanch;

        public string CreateApplicationToolbarItemText => _displayTextService.CreateApplicationDetail;

        public string LogOutToolbarItemText => _displayTextService.LogOut;

        public string PDFReportText => _displayTextService.PDFReport;

        public string SyncToolbarItemText => _displayTextService.Sync;

        public string ListOfInspectionToolbarItemText => _displayTextService.ListOfInspection;

        #endregion

        #region Methods

        /// <summary>
        /// The update check runs before BeginBusy, so its confirm dialog is shown while IsBusy is
        /// still false. Any exception from it skips the list load and goes to the handler below.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                await CheckForApplicationUpdate();

                BeginBusy();

                // True only when there is a user with a non-null role list whose Contains returns
                // true for "Food Safety Inspection"; a missing user or role list gives false and
                // hides the item.
                IsInspectionToolbarItemVisible = _applicationContextService.LoggedInUser?.Roles
                                                     ?.Contains("Food Safety Inspection") == true;


                // The whole collection is replaced rather than edited, so bindings get one change
                // notice for the new list.
                ApplicationDetailList = new ObservableCollection<ApplicationDetailEntity>(await _applicationService.GetAllApplicationDetail());

                LastSyncTime = Helpers.GetFormattedSyncTime(_applicationContextService);
           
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

        /// <summary>
        /// Does nothing when no server build number is configured. Version.Parse needs two to four
        /// numeric parts, so a value such as one with letters throws; that exception ends up in
        /// Initialize's handler, and the list is not loaded.
        /// </summary>
        private async Task CheckForApplicationUpdate()
        {
            if (!string.IsNullOrWhiteSpace(_applicationContextService.Configuration?.BuildNumberOnServer))
            {
                // Build numbers are compared as versions, part by part, not as strings. For
                // example, "10" beats "9" and "1.10" beats "1.9". A ".0" added to a one-part
                // number makes it a version; the parts are read the same in every device locale.
                var serverBuild = _applicationContextService.Configuration?.BuildNumberOnServer;
                var deviceBuild = _deviceInfoService.BuildNumber();
                if (Version.Parse(serverBuild.Contains(".") ? serverBuild : serverBuild + ".0") >
                    Version.Parse(deviceBuild.Contains(".") ? deviceBuild : deviceBuild + ".0"))
                {
                    // Only the confirm button opens a store page; the other button returns here
                    // and Initialize goes on loading the list.
                    if (await _dialogService.ConfirmAsync(PageTitle, _displayTextService.UpdateAvailable,
                        _displayTextService.Update, _displayTextService.NextTime))
                    {
                        // The store page is opened on the main thread; on any platform other than
                        // iOS and Android no case matches and nothing is opened.
                        switch (Xamarin.Forms.Device.RuntimePlatform)
                        {
                            case Xamarin.Forms.Device.iOS:
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                {
                                    Xamarin.Forms.Device.OpenUri(new Uri("https://itunes.apple.com/us/app/food-safety-app/idAPP_STORE_ID"));
                                });
                                break;
                            case Xamarin.Forms.Device.Android:
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                {
                                    Xamarin.Forms.Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.valvanix.foodsafetyapp"));
                                });
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The login view becomes the navigation root and is initialized before LogoutUser runs, so
        /// if logging out throws, the login screen is already showing and the error appears only as
        /// a toast.
        /// </summary>
        private async Task LogoutCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                var loginView = _unityContainer.Resolve<ILoginView>();
                _navigationService.SetRoot(loginView);
                await loginView.Initialize();
                await _authenticationService.LogoutUser();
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
        /// <summary>
        /// Navigation comes before Initialize, as in the other handlers, so a failure in Initialize
        /// leaves the user on the report page with an error toast.
        /// </summary>
        private async Task PDFReportCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                var pdfReportView = _unityContainer.Resolve<IPDFReportView>();
                await _navigationService.NavigateFromRootPage(pdfReportView, false);
                await pdfReportView.Initialize();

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

        private async Task CreateApplicationCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                var createApplicationView = _unityContainer.Resolve<ICreateApplicationView>();
                await _navigationService.NavigateFromRootPage(createApplicationView, false);
                // The create view is started with null rather than an existing application.
                await createApplicationView.Initialize(null);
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

        private async Task SyncCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // A sync already running in the foreground or background stops here with an info
                // toast; the return still passes through finally, so EndBusy runs.
                if (_applicationContextService.IsForegroundSyncing ||
                    _applicationContextService.IsBackgroundSyncing)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.SyncInProgress,
                        ToastNotificationType.Info);
                    return;
                }

                // After syncing, Initialize reloads the list and sync time; it also reruns the
                // update check, so the update prompt can appear again after a sync.
                await _generalDataService.SyncIfNetworkAvailable();
                await Initialize();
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

        private async Task ListOfInspectionCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // A user whose role list lacks the inspection role gets a warning toast and stays
                // on this page.
                if (_applicationContextService.LoggedInUser?.Roles
                    ?.Contains("Food Safety Inspection") == false)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.InspectionNoAccess,
                        ToastNotificationType.Warning);
                    return;
                }

                var listInspectionView = _unityContainer.Resolve<IListInspectionView>();

                await _navigationService.NavigateFromRootPage(listInspectionView, false);
                await listInspectionView.Initialize();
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

        /// <summary>
        /// arg is the tapped row; only an ApplicationDetailEntity opens the detail view, which is
        /// initialized with its PartnerDetailId.
        /// </summary>
        private async Task ApplicationDetailCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                if (arg is ApplicationDetailEntity applicationDetail)
                {
                    var applicationDetailView = _unityContainer.Resolve<IApplicationDetailView>();

                    await _navigationService.NavigateFromRootPage(applicationDetailView, false);
                    await applicationDetailView.Initialize(applicationDetail.PartnerDetailId);
                }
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


        /// <summary>
        /// The property name is compared with nameof, so this reacts only when the context raises
        /// PropertyChanged with exactly the name SelectedLanguage; the getters then read the texts
        /// again in the new language.
        /// </summary>
        private void ApplicationContextService_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_applicationContextService.SelectedLanguage))
            {
                OnPropertyChanged(nameof(PageTitle));
                OnPropertyChanged(nameof(CreateApplicationToolbarItemText));
                OnPropertyChanged(nameof(SyncToolbarItemText));
                OnPropertyChanged(nameof(ListOfInspectionToolbarItemText));
                OnPropertyChanged(nameof(LogOutToolbarItemText));
                OnPropertyChanged(nameof(PDFReportText));
            }
        }
        #endregion
    }
}
