using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// Base of the view models: the page title and the busy flag that keeps a second tap from
    /// running while a command is working.
    /// </summary>
    public abstract class BaseViewModel : BaseNotifyPropertyChanged, IBaseViewModel
    {
        private bool _isBusy;

        protected BaseViewModel(IDialogService dialogService, IDisplayTextService displayTextService,
            IApplicationContextService applicationContextService)
        {
        }

        public abstract string PageTitle { get; set; }

        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        protected void BeginBusy()
        {
            IsBusy = true;
        }

        /// <summary>
        /// Clears the flag whether or not BeginBusy ran.
        /// </summary>
        protected void EndBusy()
        {
            IsBusy = false;
        }
    }
}
