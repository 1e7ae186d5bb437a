using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using Plugin.Toasts;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// View model for the searchable plague or disease list. The chosen entry is handed back through a
    /// command supplied by the caller.
    /// </summary>
    public class PlagueOrDiseaseViewModel : BaseViewModel, IPlagueOrDiseaseViewModel
    {
        #region Public Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfPlagueOrDisease;
            set { }
        }

        public AsyncRelayCommand SelectPlagueCommand { get; }

        public ObservableCollection<string> PlagueDisease
        {
            get => _plagueDisease;
            set
            {
                _plagueDisease = value;
                OnPropertyChanged(nameof(PlagueDisease));
            }
        }

        public string PlagueSearched
        {
            get => _plagueSearched;
            set
            {
                _plagueSearched = value;
                OnPropertyChanged(nameof(PlagueSearched));
                // Filters the full list loaded in Initialize, so the search widens again as
                // characters are removed. The match ignores case and can hit anywhere in the text.
                PlagueDisease = string.IsNullOrWhiteSpace(value)
                    ? new ObservableCollection<string>(_plagueDiseaseList)
                    : new ObservableCollection<string>(_plagueDiseaseList.Where(s => s?.ToUpperInvariant().Contains(value.ToUpperInvariant()) == true));
            }
        }

        public string SearchPlagueOrDiseaseText => _displayTextService.Search;

        /// <summary>
        /// This parameterless overload loads nothing; the list is filled by the overload that
        /// takes the callback command.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public async Task Initialize(AsyncRelayCommand updateSelectedPlagueOrDiseaseCommand)
        {
            try
            {
                BeginBusy();
                _updateSelectedPlagueOrDiseaseCommand = updateSelectedPlagueOrDiseaseCommand;
                // A lookup that returns nothing gives an empty list.
                _plagueDiseaseList = _lookupService.GetAllPlagueOrDisease()?.ToList() ?? new List<string>();
                PlagueDisease = new ObservableCollection<string>(_plagueDiseaseList);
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

        private async Task SelectPlagueCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // The callback runs before navigating back, so the form already holds the choice
                // when it reappears. Arguments that are not text do nothing.
                if (arg is string plagueOrDisease)
                {
                    _updateSelectedPlagueOrDiseaseCommand.Execute(plagueOrDisease);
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

        public PlagueOrDiseaseViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, INavigationService navigationService) : base(dialogService, displayTextService, applicationContextService)
        {
            _lookupService = lookupService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            SelectPlagueCommand = new AsyncRelayCommand(SelectPlagueCommandHandler);
        }

        #endregion

        #region Private Member Variable

        private IEnumerable<string> _plagueDiseaseList = new List<string>();

        private ObservableCollection<string> _plagueDisease;
        private string _plagueSearched;
        private AsyncRelayCommand _updateSelectedPlagueOrDiseaseCommand;

        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly ILookupService _lookupService;
        private readonly INavigationService _navigationService;

        #endregion
    }
}
