/*
 * Loads the signed-in user's inspections into a bindable list and handles the page's toolbar and
 * tap commands. Initialize fills InspectionList and LastSyncTime from the inspection service and
 * the application context, and sync calls it again after the server sync. Creating or opening an
 * inspection resolves the create page from the Unity container, shows it from the root page, and
 * only then initializes it with copies of the listed inspections. Every handler shares the base
 * busy state: it returns at once if busy, sets busy, logs any exception and shows an error toast
 * titled with the page, and clears busy in finally.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Plugin.Toasts;
using Unity;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// List of the user's inspections, with toolbar actions to create one, sync and log out. A
    /// tapped inspection opens in the create page, which steps through the same list.
    /// </summary>
    public class ListInspectionViewModel : BaseViewModel, IListInspectionViewModel
    {
        #region Fields

        private readonly IApplicationContextService _applicationContextService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly IGeneralDataService _generalDataService;
        private readonly IInspectionService _inspectionService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Target pages are resolved from the container when a command runs, not injected through
        /// the constructor.
        /// </summary>
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// In this class only Initialize assigns it, so the create page's edits to its copies never
        /// show here until the next load.
        /// </summary>
        private ObservableCollection<InspectionEntity> _inspectionList;
        /// <summary>
        /// Formatted text from Helpers.GetFormattedSyncTime, refreshed on every load.
        /// </summary>
        private string _lastSyncTime;

        #endregion

        #region Constructors

        public ListInspectionViewModel(IDialogService dialogService, IInspectionService inspectionService,
            INavigationService navigationService, IUnityContainer unityContainer,
            IAuthenticationService authenticationService, IDisplayTextService displayTextService,
            ILoggingService loggingService, IApplicationContextService applicationContextService,
            IGeneralDataService generalDataService) : base(dialogService, displayTextService, applicationContextService)
        {
            _inspectionService = inspectionService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _authenticationService = authenticationService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _dialogService = dialogService;
            _applicationContextService = applicationContextService;
            _generalDataService = generalDataService;

            // Commands are built once here and never replaced, so the view can bind them once; the
            // detail command's handler receives the tapped item as its parameter.
            CreateInspectionCommand = new AsyncRelayCommand(CreateInspectionCommandHandler);
            LogoutCommand = new AsyncRelayCommand(LogoutCommandHandler);
            SyncCommand = new AsyncRelayCommand(SyncCommandHandler);
            InspectionDetailCommand = new AsyncRelayCommand(InspectionDetailCommandHandler);
        }

        #endregion

        #region Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfInspection;
            // The title always comes from the current display text, so assignments are ignored.
            set { }
        }

        public AsyncRelayCommand CreateInspectionCommand { get; }

        public AsyncRelayCommand LogoutCommand { get; }

        public AsyncRelayCommand SyncCommand { get; }

        public AsyncRelayCommand InspectionDetailCommand { get; }

        public ObservableCollection<InspectionEntity> InspectionList
        {
            get => _inspectionList;
            set
            {
                _inspectionList = value;
                OnPropertyChanged(nameof(InspectionList));
            }
        }

        public string LastSyncTime
        {
            get => _lastSyncTime;
            set
            {
                _lastSyncTime = value;
                OnPropertyChanged(nameof(LastSyncTime));
            }
        }

        /// <summary>
        /// These read the display text service on every get, so they follow the current language;
        /// this class raises no change notification for them.
        /// </summary>
        public string SyncToolbarItemText => _displayTextService.Sync;

        public string CreateInspectionToolbarItemText => _displayTextService.CreateInspectionDetail;

        public string LogOutToolbarItemText => _displayTextService.LogOut;

        #endregion

        #region Methods

        /// <summary>
        /// Called when the page is shown and again after a sync. Unlike the handlers it does not
        /// check IsBusy first, which lets SyncCommandHandler call it while its own busy state is
        /// set.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                BeginBusy();

                // A new collection replaces the old one with a single change notification; if the
                // service returns null, the ObservableCollection constructor throws and the catch
                // below reports it.
                InspectionList = new ObservableCollection<InspectionEntity>(await _inspectionService.GetInspectionDetails());

                // The sync time is read after the list loads, so both reflect the same refresh.
                LastSyncTime = Helpers.GetFormattedSyncTime(_applicationContextService);
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                // The toast shows a message built from the exception by Helpers, not the raw
                // exception text.
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task CreateInspectionCommandHandler()
        {
            // A tap while another command or load is running is dropped, not queued.
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // A new inspection is on a listed ranch, dated now, and editable.
                var inspection = new InspectionEntity(_displayTextService)
                {
                    IsDSARanch = true,
                    InspectionDate = _applicationContextService.CurrentDateTime.Date,
                    InspectionTime = _applicationContextService.CurrentDateTime.TimeOfDay,
                    IsEditable = true
                };

                // The page is shown before Initialize runs on it, so it appears first and then
                // fills.
                var createInspectionView = _unityContainer.Resolve<ICreateInspectionView>();
                await _navigationService.NavigateFromRootPage(createInspectionView, false);
                // The new inspection goes as-is while the listed ones go as copies; if
                // InspectionList is null, the null-conditional chain passes null instead of
                // throwing.
                await createInspectionView.Initialize(inspection, InspectionList?.Select(x => x.Copy()).ToList(),
                    _displayTextService.CreateInspectionDetail);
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

        private async Task InspectionDetailCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // The create page works on copies, so changes it does not save never reach this
                // list; it is reloaded when the user comes back.
                if (arg is InspectionEntity inspection && InspectionList?.Contains(inspection) == true)
                {
                    // The copies keep the list's order, so the tapped item's index also finds its
                    // copy.
                    var inspectionList = InspectionList.Select(x => x.Copy()).ToList();
                    var createInspectionView = _unityContainer.Resolve<ICreateInspectionView>();
                    await _navigationService.NavigateFromRootPage(createInspectionView, false);
                    // The current item is taken from the copied list, so it is the same object the
                    // create page holds in that list. Example: tapping the third of five gives
                    // IndexOf 2, so inspectionList[2], the copy of the tapped item, is shown among
                    // five copies.
                    await createInspectionView.Initialize(inspectionList[InspectionList.IndexOf(inspection)],
                        inspectionList, _displayTextService.EditInspectionDetail);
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

        private async Task SyncCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // As on the application list, a sync already running refuses a second one.
                if (_applicationContextService.IsForegroundSyncing ||
                    _applicationContextService.IsBackgroundSyncing)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.SyncInProgress,
                        ToastNotificationType.Info);
                    // Returning inside try still runs finally, so busy is cleared and no reload
                    // happens.
                    return;
                }

                await _generalDataService.SyncIfNetworkAvailable();
                // The reload runs after the sync service returns, so the list and the sync time
                // show what that sync stored.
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

        private async Task LogoutCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                // As on the application list: the login page becomes the root, then the user's
                // changes are synced and the stored user is cleared.
                var loginView = _unityContainer.Resolve<ILoginView>();
                // From here the login page is the root; an error in the steps below is still shown
                // as a toast titled with this page.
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

        #endregion
    }
}
