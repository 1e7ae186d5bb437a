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
    /// View model for the searchable sampled leaf list. The chosen entry is handed back through a
    /// command supplied by the caller.
    /// </summary>
    public class SampleLeafViewModel : BaseViewModel, ISampleLeafViewModel
    {
        #region Public Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfSampleLeaf;
            set { }
        }

        public AsyncRelayCommand SelectSampleLeafCommand { get; }

        public ObservableCollection<string> SampleLeaf
        {
            get => _sampleLeaf;
            set
            {
                _sampleLeaf = value;
                OnPropertyChanged(nameof(SampleLeaf));
            }
        }

        public string SampleLeafSearched
        {
            get => _sampleLeafSearched;
            set
            {
                _sampleLeafSearched = value;
                OnPropertyChanged(nameof(SampleLeafSearched));
                // Filters the full list loaded in Initialize, so the search widens again as
                // characters are removed. The match ignores case and can hit anywhere in the text.
                SampleLeaf = string.IsNullOrWhiteSpace(value)
                    ? new ObservableCollection<string>(_sampleLeafList)
                    : new ObservableCollection<string>(_sampleLeafList.Where(s => s?.ToUpperInvariant().Contains(value.ToUpperInvariant()) == true));
            }
        }

        public string SearchSampleLeafText => _displayTextService.Search;

        /// <summary>
        /// This parameterless overload loads nothing; the list is filled by the overload that
        /// takes the callback command.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public async Task Initialize(AsyncRelayCommand updateSelectedSampleLeafCommand)
        {
            try
            {
                BeginBusy();
                _updateSelectedSampleLeafCommand = updateSelectedSampleLeafCommand;
                // A lookup that returns nothing gives an empty list.
                _sampleLeafList = _lookupService.GetAllSampleLeaf()?.ToList() ?? new List<string>();
                SampleLeaf = new ObservableCollection<string>(_sampleLeafList);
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

        private async Task SelectSampleLeafCommandHandler(object arg)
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
                if (arg is string sampleLeaf)
                {
                    _updateSelectedSampleLeafCommand.Execute(sampleLeaf);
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

        public SampleLeafViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, INavigationService navigationService) : base(dialogService, displayTextService, applicationContextService)
        {
            _lookupService = lookupService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            SelectSampleLeafCommand = new AsyncRelayCommand(SelectSampleLeafCommandHandler);
        }

        #endregion

        #region Private Member Variable

        private IEnumerable<string> _sampleLeafList = new List<string>();

        private ObservableCollection<string> _sampleLeaf;
        private string _sampleLeafSearched;
        private AsyncRelayCommand _updateSelectedSampleLeafCommand;

        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly ILookupService _lookupService;
        private readonly INavigationService _navigationService;

        #endregion
    }
}
