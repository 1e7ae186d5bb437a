/*
 * Builds the main screen's four tab view models through the IoC container, starts replication on
 * construction, and on Start chooses the active company. With more than one company it opens the
 * company selector, with exactly one it sets that company on the session and refreshes, and with
 * none it publishes an error message. RefreshCommand awaits a replication pass on the main thread
 * and then pushes the task controller's category and target lists into the tabs. Messenger and
 * CompanySelector are resolved on first use and cached.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Services;
using FoodSafety.Core.ViewModels.Tab;

namespace FoodSafety.Core.ViewModels
{
    public class MainViewModel : BaseViewModel
    {

        private IMvxMessenger messenger;
        public IMvxMessenger Messenger
        {
            get
            {
                // Resolved on first access and kept in the field, so every later read returns the
                // same instance.
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }
        private ICompanySelector companySelector;
        public ICompanySelector CompanySelector
        {
            get
            {
                companySelector = companySelector ?? Mvx.Resolve<ICompanySelector>();
                return companySelector;
            }
        }

        public ManagerTabViewModel ManagerTabViewModel { get; set; }
        public TargetTabViewModel TargetTabViewModel { get; set; }
        public EmployeeTabViewModel EmployeeTabViewModel { get; set; }
        public OpenTabViewModel OpenTabViewModel { get; set; }

        private bool isSmallScreen;
        public bool IsSmallScreen
        {
            get { return isSmallScreen; }
            set
            {
                isSmallScreen = value;
                // Relies on TargetTabViewModel already existing, which the constructor arranges
                // before any caller can reach this setter.
                TargetTabViewModel.IsSmallScreen = value;
            }
        }


        public MainViewModel()
        {
            ManagerTabViewModel = Mvx.IocConstruct<ManagerTabViewModel>();
            TargetTabViewModel = Mvx.IocConstruct<TargetTabViewModel>();
            EmployeeTabViewModel = Mvx.IocConstruct<EmployeeTabViewModel>();
            OpenTabViewModel = Mvx.IocConstruct<OpenTabViewModel>();

            // Replication begins as soon as the view model is constructed, before Start has chosen
            // a company.
            ReplicationController.Instance.StartReplicating();
        }


        public override void Start()
        {
            base.Start();
            // For example, a Count of 3 shows the selector, 1 selects Companies[0] directly, and 0
            // publishes CompaniesErrorMessage.
            if (SessionController.Instance.Companies.Count > 1)
            {
                CompanySelector.Show(this);
            }
            else if (SessionController.Instance.Companies.Count == 1)
            {
                SessionController.Instance.Company = SessionController.Instance.Companies[0];
                RefreshCommand();
            }
            else
            {
                Messenger.Publish(new CompaniesErrorMessage(this));
            }

        }

        public void RefreshCommand()
        {
            // The lambda is async, so RefreshCommand returns without waiting, and the tab lists
            // are assigned only after Replicate completes.
            InvokeOnMainThread(async () =>
            {
                await ReplicationController.Instance.Replicate();

                ManagerTabViewModel.Categories = TasksController.Instance.AllCategories;
                EmployeeTabViewModel.Categories = TasksController.Instance.UserCategories;
                TargetTabViewModel.Targets = TasksController.Instance.TargetsTypes;

                OpenTabViewModel.Categories = TasksController.Instance.UnassignedCategories;


            });
        }

        /// <summary>
        /// Unlike Start, a single company does nothing here: the selector opens only when there is
        /// a choice, and zero companies reports the error.
        /// </summary>
        public void CompanyCommand()
        {
            if (SessionController.Instance.Companies.Count > 1)
            {
                CompanySelector.Show(this);
            }
            else if (SessionController.Instance.Companies.Count == 0)
            {
                Messenger.Publish(new CompaniesErrorMessage(this));
            }
        }

        public void SettingsCommand()
        {
            ShowViewModel<SettingsViewModel>();
        }


    }
}
