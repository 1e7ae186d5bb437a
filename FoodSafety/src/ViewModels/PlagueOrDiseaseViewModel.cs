/*
 * Supplies the plague or disease list to NamePickerViewModel, which it extends. LoadNames fetches
 * the entries from the lookup service. The base's list, search text and select command are exposed
 * again under plague-specific property names for binding. The two name overrides tell the base
 * which of these wrapper properties stand for its Names and Searched members.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// View model for the searchable plague or disease list. The chosen entry is handed back through a command
    /// supplied by the caller.
    /// </summary>
    public class PlagueOrDiseaseViewModel : NamePickerViewModel, IPlagueOrDiseaseViewModel
    {
        #region Public Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfPlagueOrDisease;
            // Assignments are discarded, so the title always comes from the display text service's
            // ListOfPlagueOrDisease.
            set { }
        }

        public AsyncRelayCommand SelectPlagueCommand => SelectCommand;

        public ObservableCollection<string> PlagueDisease
        {
            get => Names;
            set => Names = value;
        }

        public string PlagueSearched
        {
            get => Searched;
            set => Searched = value;
        }

        public string SearchPlagueOrDiseaseText => _displayTextService.Search;

        #endregion

        #region Protected Members

        /// <summary>
        /// Given through nameof, so renaming PlagueDisease or PlagueSearched keeps these strings in
        /// step with the wrapper properties.
        /// </summary>
        protected override string NamesPropertyName => nameof(PlagueDisease);
        protected override string SearchedPropertyName => nameof(PlagueSearched);

        protected override IEnumerable<string> LoadNames() => _lookupService.GetAllPlagueOrDisease();

        #endregion

        #region Constructors and Destructor

        public PlagueOrDiseaseViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, INavigationService navigationService) : base(dialogService, lookupService, displayTextService, loggingService, applicationContextService, navigationService)
        {
        }

        #endregion
    }
}
