/*
 * Supplies the sampled leaf list to NamePickerViewModel, which it extends. LoadNames fetches the
 * entries from the lookup service. The base's list, search text and select command are exposed
 * again under leaf-specific property names for binding. The two name overrides tell the base which
 * wrapper properties stand for its Names and Searched members.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// View model for the searchable sampled leaf list. The chosen entry is handed back through a command
    /// supplied by the caller.
    /// </summary>
    public class SampleLeafViewModel : NamePickerViewModel, ISampleLeafViewModel
    {
        #region Public Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfSampleLeaf;
            // Assignments are discarded, so the title always comes from the display text service's
            // ListOfSampleLeaf.
            set { }
        }

        public AsyncRelayCommand SelectSampleLeafCommand => SelectCommand;

        public ObservableCollection<string> SampleLeaf
        {
            get => Names;
            set => Names = value;
        }

        public string SampleLeafSearched
        {
            get => Searched;
            set => Searched = value;
        }

        public string SearchSampleLeafText => _displayTextService.Search;

        #endregion

        #region Protected Members

        /// <summary>
        /// Given through nameof, so renaming SampleLeaf or SampleLeafSearched keeps these strings
        /// in step with the wrapper properties.
        /// </summary>
        protected override string NamesPropertyName => nameof(SampleLeaf);
        protected override string SearchedPropertyName => nameof(SampleLeafSearched);

        protected override IEnumerable<string> LoadNames() => _lookupService.GetAllSampleLeaf();

        #endregion

        #region Constructors and Destructor

        public SampleLeafViewModel(IDialogService dialogService, ILookupService lookupService, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, INavigationService navigationService) : base(dialogService, lookupService, displayTextService, loggingService, applicationContextService, navigationService)
        {
        }

        #endregion
    }
}
