/*
 * Lets the user pick sites from a looked-up list, narrow the list by name, and pass the chosen
 * names to the report view model before navigating back. Initialize loads the full list once into
 * _ranchList and builds the displayed collection from it; each change to RanchSearched rebuilds
 * the displayed collection from that same full list. Both collections hold the same entity
 * objects, so a tick made by SelectPdfRanchCommand on a filtered view is still seen by Submit. The
 * base class busy flag keeps Submit and selection from running while another operation is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using Plugin.Toasts;
using Unity;
using Unity.Resolution;

namespace FoodSafety.ViewModels
{
    public class PDFRanchViewModel : BaseViewModel, IPDFRanchViewModel
    {
        #region Fields

        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly ILookupService _lookupService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// Collection bound to the view; replaced as a whole on every search rather than edited in
        /// place.
        /// </summary>
        private ObservableCollection<PDFRanchEntity> _ranchEntityList;
        /// <summary>
        /// Full unfiltered list from the lookup; the source for both searching and submitting, and
        /// null until Initialize succeeds.
        /// </summary>
        private IEnumerable<PDFRanchEntity> _ranchList;
        private string _ranchSearched;

        #endregion

        #region Constructors

        public PDFRanchViewModel(IDialogService dialogService, IDisplayTextService displayTextService,
            ILookupService lookupService, INavigationService navigationService,
            IUnityContainer unityContainer, IApplicationContextService applicationContextService,
            ILoggingService loggingService) : base(dialogService, displayTextService, applicationContextService)
        {
            _lookupService = lookupService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            SubmitCommand = new AsyncRelayCommand(SubmitCommandHandler);
            CancelCommand = new AsyncRelayCommand(CancelCommandHandler);
            SelectPdfRanchCommand = new AsyncRelayCommand(SelectPdfRanchCommandHandler);
        }

        #endregion
        #region Overrides Property

        public override string PageTitle
        {
            get => _displayTextService.ListOfRanch;
            // Setter is empty, so the title always comes from the display text service.
            set { }
        }

        #endregion
        #region Properties

        public AsyncRelayCommand SubmitCommand { get; }

        public AsyncRelayCommand CancelCommand { get; }

        public AsyncRelayCommand SelectPdfRanchCommand { get; }

        #endregion

        #region Text Properties

        public string CancelText => _displayTextService.Cancel;

        public string SubmitText => _displayTextService.Submit;

        #endregion

        /// <summary>
        /// Runs synchronously despite being async, since nothing inside is awaited.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                BeginBusy();
                // If the lookup returns null, _ranchList stays null and the collection constructor
                // throws ArgumentNullException, which is handled by the catch below.
                _ranchList = _lookupService.GetAllRanchEntityForPdfReport()?.ToList();
                RanchEntityList = new ObservableCollection<PDFRanchEntity>(_ranchList);
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex,"Initialize");
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(ex),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        public string SearchRanchText => _displayTextService.Search;

        public ObservableCollection<PDFRanchEntity> RanchEntityList
        {
            get => _ranchEntityList;
            // Assigning a new collection raises a change for the property itself, so the view
            // rebinds to the new list instead of receiving per-item events.
            set
            {
                _ranchEntityList = value;
                OnPropertyChanged(nameof(RanchEntityList));
            }
        }

        public string RanchSearched
        {
            get => _ranchSearched;
            set
            {
                _ranchSearched = value;
                OnPropertyChanged(nameof(RanchSearched));
                // With no full list (Initialize failed or has not run) there is nothing to filter.
                if (_ranchList == null)
                {
                    return;
                }

                // The match is a case-insensitive substring test: "north" matches "North Field"
                // because both sides are upper-cased. A blank or whitespace-only search restores
                // the full list.
                RanchEntityList = string.IsNullOrWhiteSpace(value)
                    ? new ObservableCollection<PDFRanchEntity>(_ranchList)
                    : new ObservableCollection<PDFRanchEntity>(_ranchList.Where(s =>
                        s.Name.ToUpperInvariant().Contains(value.ToUpperInvariant())));
            }
        }

        #region Command Handler

        private async Task SubmitCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                // Sites are counted from the full list, so a site that is ticked but hidden by the
                // search is still in the report.
                var selectedRanches = _ranchList?.Where(x => x.IsSelected).ToList();
                // The check is true both when there is no list at all and when nothing is ticked.
                if (selectedRanches?.Any() != true)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.NoRanchSelected,
                        ToastNotificationType.Error);
                    return;
                }

                BeginBusy();

                // The report view model is taken from the Unity container, and the names are
                // written onto whatever instance it returns.
                var pdfReportViewModel = _unityContainer.Resolve<IPDFReportViewModel>();
                // Aggregate with no seed throws on an empty sequence, so it relies on the check
                // above. For example, ticked names A, B and C become "A, B, C".
                pdfReportViewModel.SelectedRanches = selectedRanches.Select(x => x.Name)
                    .Aggregate((x, y) => x + ", " + y);
                // Navigation happens only after the names are set, so the previous page can read
                // them on return.
                await _navigationService.GoBack(false);
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex,"SubmitCommandHandler");
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(ex),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// Leaves the selections and the report untouched and simply navigates back.
        /// </summary>
        private async Task CancelCommandHandler()
        {
            try
            {
                await _navigationService.GoBack(false);
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex,"CancelCommandHandler");
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(ex),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// The argument is the tapped item. Anything that is not a PDFRanchEntity is ignored.
        /// </summary>
        private async Task SelectPdfRanchCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                if (arg is PDFRanchEntity check)
                {
                    // The entity toggled here is the same object held in _ranchList, which is why
                    // the tick is kept when the search text changes.
                    check.IsSelected = !check.IsSelected;
                }
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex,"SelectPdfRanchCommandHandler");
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(ex),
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
