using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using Plugin.Toasts;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// Base of the searchable lists of names (ranches, sampled leaves, plagues or diseases). The
    /// chosen name is handed back through a command supplied by the caller; each picker shows the
    /// list and the search under its own property names.
    /// </summary>
    public abstract class NamePickerViewModel : BaseViewModel
    {
        #region Protected Properties

        protected AsyncRelayCommand SelectCommand { get; }

        protected ObservableCollection<string> Names
        {
            get => _names;
            set
            {
                _names = value;
                OnPropertyChanged(NamesPropertyName);
            }
        }

        protected string Searched
        {
            get => _searched;
            set
            {
                _searched = value;
                OnPropertyChanged(SearchedPropertyName);
                // Filters the full list loaded in Initialize, so the search widens again as
                // characters are removed. The match ignores case and can hit anywhere in the text.
                Names = string.IsNullOrWhiteSpace(value)
                    ? new ObservableCollection<string>(_nameList)
                    : new ObservableCollection<string>(_nameList.Where(s => s?.ToUpperInvariant().Contains(value.ToUpperInvariant()) == true));
            }
        }

        protected abstract string NamesPropertyName { get; }
        protected abstract string SearchedPropertyName { get; }

        protected readonly IDisplayTextService _displayTextService;
        protected readonly ILookupService _lookupService;

        #endregion

        #region Public Methods

        /// <summary>
        /// This parameterless overload loads nothing; the list is filled by the overload that
        /// takes the callback command.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public async Task Initialize(AsyncRelayCommand updateSelectedCommand)
        {
            try
            {
                BeginBusy();
                _updateSelectedCommand = updateSelectedCommand;
                // A lookup that returns nothing gives an empty list.
                _nameList = LoadNames()?.ToList() ?? new List<string>();
                Names = new ObservableCollection<string>(_nameList);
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

        #region Protected Methods

        protected abstract IEnumerable<string> LoadNames();

        protected virtual void OnSelected(string name)
        {
        }

        #endregion

        #region Private Methods

        private async Task SelectCommandHandler(object arg)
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
                if (arg is string name)
                {
                    OnSelected(name);
                    _updateSelectedCommand.Execute(name);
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

        protected NamePickerViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, INavigationService navigationService) : base(dialogService, displayTextService, applicationContextService)
        {
            _lookupService = lookupService;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            SelectCommand = new AsyncRelayCommand(SelectCommandHandler);
        }

        #endregion

        #region Private Member Variable

        private IEnumerable<string> _nameList = new List<string>();

        private ObservableCollection<string> _names;
        private string _searched;
        private AsyncRelayCommand _updateSelectedCommand;

        private readonly IDialogService _dialogService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;

        #endregion
    }
}
