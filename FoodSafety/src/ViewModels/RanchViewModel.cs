/*
 * Supplies the ranch list to NamePickerViewModel, which it extends. LoadNames fetches the ranches
 * from the lookup service. The base's list, search text and select command are exposed under
 * ranch-specific names, and the name overrides point the base at those wrappers. Unlike the plague
 * and leaf pickers, it also overrides OnSelected to keep the chosen name in SelectedRanch.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// View model for the searchable ranch list. The chosen entry is handed back through a command
    /// supplied by the caller.
    /// </summary>
    public class RanchViewModel : NamePickerViewModel, IRanchViewModel
    {
        #region Public Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfRanch;
            // The setter is empty: assigned titles are ignored, and the display text service's
            // ListOfRanch is always returned.
            set { }
        }

        public AsyncRelayCommand SelectRanchCommand => SelectCommand;

        public ObservableCollection<string> RanchEntityList
        {
            get => Names;
            set => Names = value;
        }

        public string RanchSearched
        {
            get => Searched;
            set => Searched = value;
        }

        public string SelectedRanch
        {
            get => _selectedRanch;
            set
            {
                _selectedRanch = value;
                // Passes nameof(SelectedRanch), so the notification names this property, including
                // when the value arrives through OnSelected.
                OnPropertyChanged(nameof(SelectedRanch));
            }
        }

        public string SearchRanchText => _displayTextService.Search;

        #endregion

        #region Protected Members

        protected override string NamesPropertyName => nameof(RanchEntityList);
        protected override string SearchedPropertyName => nameof(RanchSearched);

        protected override IEnumerable<string> LoadNames() => _lookupService.GetAllRanches();

        /// <summary>
        /// The chosen name goes through the SelectedRanch setter, so storing it and signalling the
        /// change happen in one step.
        /// </summary>
        protected override void OnSelected(string name) => SelectedRanch = name;

        #endregion

        #region Constructors and Destructor

        public RanchViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, INavigationService navigationService) : base(dialogService, lookupService, displayTextService, loggingService, applicationContextService, navigationService)
        {
        }

        #endregion

        #region Private Member Variable

        private string _selectedRanch;

        #endregion
    }
}
