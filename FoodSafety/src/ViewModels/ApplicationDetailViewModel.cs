/*
 * Loads one application record by id from the application service and exposes it, with localised
 * labels, for a read-only page. The Clone command opens the create form and hands it the same id.
 * The load and the clone both mark the view model busy, and both catch every exception, log it and
 * show an error toast under the page title, so no failure reaches the caller. Initialize(int) has
 * to run before Clone, because Clone passes on the id that Initialize stored.
 */
using System;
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
    /// Read-only page of one application record. Clone opens the create form filled from this
    /// record, which saves as a new record.
    /// </summary>
    public class ApplicationDetailViewModel : BaseViewModel, IApplicationDetailViewModel
    {
        #region Fields

        private readonly IApplicationService _applicationService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;
        private ApplicationDetailEntity _applicationDetail;
        /// <summary>
        /// Written by Initialize(int) and read by Clone; it stays 0 until the first load.
        /// </summary>
        private int _applicationDetailId;

        #endregion

        #region Constructors

        public ApplicationDetailViewModel(IDialogService dialogService, IApplicationService applicationService,
            INavigationService navigationService, IUnityContainer unityContainer, IDisplayTextService displayTextService,
            ILoggingService loggingService, IApplicationContextService applicationContextService)
            : base(dialogService, displayTextService, applicationContextService)
        {
            _applicationService = applicationService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _dialogService = dialogService;

            // Created once here; the handler itself drops calls made while the view model is busy.
            CloneButtonCommand = new AsyncRelayCommand(CloneButtonCommandHandler);
        }

        #endregion

        #region Properties

        public override string PageTitle
        {
            // Read from the display text service on every access, so the title follows the current
            // language whenever it is read again.
            get => _displayTextService.ApplicationDetail;
            // The title always comes from display text, so setting it does nothing.
            set { }
        }

        public AsyncRelayCommand CloneButtonCommand { get; }

        public ApplicationDetailEntity ApplicationDetail
        {
            get => _applicationDetail;
            set
            {
                _applicationDetail = value;
                OnPropertyChanged(nameof(ApplicationDetail));
            }
        }

        #endregion

        #region Text Properties

        /// <summary>
        /// Like the title, each label is read from the display text service on every access.
        /// </summary>
        public string CloneToolbarItemText => _displayTextService.Clone;

        public string NoApplicationText => _displayTextService.NoApplication;

        public string DSARanchText => _displayTextService.DsaRanch;

        public string AlternativeRanchIdentifierText => _displayTextService.AlternativeRanchIdentifier;

        public string RanchText => _displayTextService.Ranch;

        public string BlockLotSectorText => _displayTextService.BlockLotSector;

        public string HectareText => _displayTextService.Hectare;

        public string DateText => _displayTextService.StartDate;

        public string StartTimeText => _displayTextService.StartTime;

        public string TradeNameText => _displayTextService.TradeName;

        public string PestText => _displayTextService.Pest;

        public string DoseText => _displayTextService.DosePerHectare;

        public string MeasureUnit1Text => _displayTextService.MeasureUnit1;

        public string QuantityTotalProductText => _displayTextService.QuantityTotalProduct;

        public string MeasureUnit2Text => _displayTextService.MeasureUnit2;

        public string MethodOfApplicationText => _displayTextService.MethodOfApplication;

        public string EquipmentUsedText => _displayTextService.EquipmentUsed;

        public string EndTimeText => _displayTextService.EndTime;

        public string EndText => _displayTextService.End;

        public string TemperatureText => _displayTextService.Temperature;

        public string WeatherText => _displayTextService.Weather;

        public string FinalityText => _displayTextService.Finality;

        public string NameOfTechnicianText => _displayTextService.NameOfTechnician;

        public string NameOfApplicatorText => _displayTextService.NameOfApplicator;

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing; the record is loaded by Initialize(int).
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Marked async but awaits nothing, so the whole load runs synchronously between BeginBusy
        /// and EndBusy before the returned task completes.
        /// </summary>
        public async Task Initialize(int applicationDetailId)
        {
            try
            {
                BeginBusy();
                // The id is stored before the load, so Clone still has it when the load throws.
                _applicationDetailId = applicationDetailId;
                // Whatever the service returns, null included, is stored and notified without a
                // check.
                ApplicationDetail = _applicationService.GetApplicationDetail(applicationDetailId);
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

        private async Task CloneButtonCommandHandler()
        {
            // A tap while a load or clone is in progress is dropped, not queued.
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // The create form loads this record by its id; submitting there inserts new rows
                // and leaves this record as it is.
                var createApplicationView = _unityContainer.Resolve<ICreateApplicationView>();
                // Navigation is awaited before Initialize, so the form is pushed first and then
                // loads the record.
                await _navigationService.NavigateFromRootPage(createApplicationView, false);
                await createApplicationView.Initialize(_applicationDetailId);
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                // Runs on success and on failure alike, so the busy guard is cleared after an
                // error.
                EndBusy();
            }
        }

        #endregion
    }
}
