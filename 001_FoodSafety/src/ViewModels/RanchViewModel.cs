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
    /// View model for the searchable ranch list. The chosen entry is handed back through a
    /// command supplied by the caller.
    /// </summary>
    public class RanchViewModel : BaseViewModel, IRanchViewModel
    {
        #region Public Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfRanch;
            set { }
        }

        public AsyncRelayCommand SelectRanchCommand { get; }

        public ObservableCollection<string> RanchEntityList
        {
            get => _ranchEntityList;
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
                // Filters the full list loaded in Initialize, so the search widens again as
                // characters are removed. The match ignores case and can hit anywhere in the text.
                RanchEntityList = string.IsNullOrWhiteSpace(value)
                    ? new ObservableCollection<string>(_ranchList)
                    : new ObservableCollection<string>(_ranchList.Where(s => s?.ToUpperInvariant().Contains(value.ToUpperInvariant()) == true));
            }
        }

        public string SelectedRanch
        {
            get => _selectedRanch;
            set
            {
                _selectedRanch = value;
                OnPropertyChanged(nameof(SelectedRanch));
            }
        }

        public string SearchRanchText => _displayTextService.Search;

        /// <summary>
        /// This parameterless overload loads nothing; the list is filled by the overload that
        /// takes the callback command.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public async Task Initialize(AsyncRelayCommand updateSelectedRanchCommand)
        {
            try
            {
                BeginBusy();
                _updateSelectedRanchCommand = updateSelectedRanchCommand;
                // A lookup that returns nothing gives an empty list.
                _ranchList = _lookupService.GetAllRanches()?.ToList() ?? new List<string>();
                RanchEntityList = new ObservableCollection<string>(_ranchList);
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

        private async Task SelectRanchCommandHandler(object arg)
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
                if (arg is string ranch)
                {
                    SelectedRanch = ranch;
                    _updateSelectedRanchCommand.Execute(ranch);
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

        public RanchViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, INavigationService navigationService) : base(dialogService, displayTextService, applicationContextService)
        {
            _lookupService = lookupService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            SelectRanchCommand = new AsyncRelayCommand(SelectRanchCommandHandler);
        }

        #endregion

        #region Private Member Variable

        private IEnumerable<string> _ranchList = new List<string>();

        private ObservableCollection<string> _ranchEntityList;
        private string _ranchSearched;
        private string _selectedRanch;
        private AsyncRelayCommand _updateSelectedRanchCommand;

        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly ILookupService _lookupService;
        private readonly INavigationService _navigationService;

        #endregion
    }
}
