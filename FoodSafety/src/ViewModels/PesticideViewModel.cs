/*
 * Shows a searchable list of pesticides for the ranch of the application being created and returns
 * the one the user taps to the caller. The caller must use Initialize(AsyncRelayCommand), which
 * stores the callback command, loads the full list once into _pesticideList and publishes it.
 * Typing in PesticideSearched rebuilds Pesticides from that stored list. Tapping an item runs the
 * stored callback with the chosen entity and then navigates back.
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
    public class PesticideViewModel : BaseViewModel, IPesticideViewModel
    {
        #region Public Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfPesticides;
            set { }
        }

        public AsyncRelayCommand SelectPesticideCommand { get; }

        public ObservableCollection<PesticideEntity> Pesticides
        {
            get => _pesticides;
            set
            {
                _pesticides = value;
                OnPropertyChanged(nameof(Pesticides));
            }
        }

        public string PesticideSearched
        {
            get => _pesticideSearched;
            set
            {
                _pesticideSearched = value;
                OnPropertyChanged(nameof(PesticideSearched));
                // Empty or whitespace search text restores the full list. Otherwise the match is a
                // case-insensitive substring test on PesticideName. Entries that are null or have
                // no name never match, so "ox" keeps "Oxamyl" and drops an unnamed entry.
                Pesticides = string.IsNullOrWhiteSpace(value) ?
                                new ObservableCollection<PesticideEntity>(_pesticideList) :
                                new ObservableCollection<PesticideEntity>(_pesticideList.Where(s => s?.PesticideName?.ToUpperInvariant().Contains(value.ToUpperInvariant()) == true));
            }
        }
        
        public string SelectedPesticide
        {
            get => _selectedPesticide;
            set
            {
                _selectedPesticide = value;
                OnPropertyChanged(nameof(SelectedPesticide));
            }
        }

        public string SearchPestText => _displayTextService.Search;

        /// <summary>
        /// Does nothing; the data is loaded only by the overload that takes the callback command.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The ranch comes from the shared create-application view model: its SelectedRanch, or
        /// ApplicationDetail.AlternativeRanchIdentifier when SelectedRanch is blank. The callback
        /// is stored first so it is set even if loading throws.
        /// </summary>
        public async Task Initialize(AsyncRelayCommand updateSelectedPesticideCommand)
        {
            try
            {
                BeginBusy();
                _updateSelectedPesticideCommand = updateSelectedPesticideCommand;
                var viewModel = _unityContainer.Resolve<ICreateApplicationViewModel>();
                var ranch = string.IsNullOrWhiteSpace(viewModel?.SelectedRanch) ? viewModel?.ApplicationDetail.AlternativeRanchIdentifier : viewModel.SelectedRanch;
                _pesticideList = _lookupService.GetAllPesticideEntity(ranch);
                Pesticides = new ObservableCollection<PesticideEntity>(_pesticideList);
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Any argument that is not a PesticideEntity is ignored and the page stays open; a match
        /// is passed to the caller's command before navigating back.
        /// </summary>
        private async Task SelectPesticideCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }
            try
            {
                BeginBusy();

                if (arg is PesticideEntity pest)
                {
                    _updateSelectedPesticideCommand.Execute(pest);
                    await _navigationService.GoBack(false);
                }
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        #endregion

        #region Constructors and Destructor

        public PesticideViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, IUnityContainer unityContainer, INavigationService navigationService) : base(dialogService, displayTextService, applicationContextService)
        {
            _lookupService = lookupService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _unityContainer = unityContainer;
            _navigationService = navigationService;
            _dialogService = dialogService;
            SelectPesticideCommand = new AsyncRelayCommand(SelectPesticideCommandHandler);
        }

        #endregion

        #region Private Member Variable

        /// <summary>
        /// Full unfiltered list kept for the search filter; Pesticides only ever holds a copy or a
        /// filtered subset of it.
        /// </summary>
        private IEnumerable<PesticideEntity> _pesticideList;

        private ObservableCollection<PesticideEntity> _pesticides;
        private string _pesticideSearched;
        private string _selectedPesticide;
        private AsyncRelayCommand _updateSelectedPesticideCommand;

        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly ILookupService _lookupService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;

        #endregion
    }
}
