/*
 * Holds one application detail and its product list for the product page, and handles add, edit,
 * delete, submit and cancel. Initialize(entity) must run before the commands, since they all read
 * ApplicationDetail. Add and edit show the add-product page and hand it a product, and the list is
 * changed there; delete removes from the list here and raises IsProductAvailable itself. Submit
 * requires at least one product, inserts the application through the application service,
 * re-initializes the application list page and pops to the root. All handlers share the base busy
 * state, and each logs any exception and shows an error toast.
 */
using System;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Plugin.Toasts;
using Unity;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// The products of the application being created: add, edit and delete them, then submit the
    /// application with one record per product.
    /// </summary>
    public class ListProductViewModel : BaseViewModel, IListProductViewModel
    {
        #region Fields

        private readonly IApplicationService _applicationService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// Set through Initialize(entity); the commands change this object and its ProductList in
        /// place, so whoever passed it in sees the same changes.
        /// </summary>
        private ApplicationDetailEntity _applicationDetail;

        #endregion

        #region Constructors

        /// <summary>
        /// applicationContextService only goes to the base class; this class keeps no field of its
        /// own for it.
        /// </summary>
        public ListProductViewModel(IDialogService dialogService, IApplicationService applicationService,
            INavigationService navigationService, IUnityContainer unityContainer, IDisplayTextService displayTextService,
            ILoggingService loggingService, IApplicationContextService applicationContextService)
            : base(dialogService, displayTextService, applicationContextService)
        {
            _applicationService = applicationService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _dialogService = dialogService;

            // Edit and delete receive the product as the command parameter; add, submit and cancel
            // take none.
            AddProductCommand = new AsyncRelayCommand(AddProductCommandHandler);
            EditProductCommand = new AsyncRelayCommand(EditProductCommandHandler);
            DeleteCommand = new AsyncRelayCommand(DeleteCommandHandler);
            SubmitCommand = new AsyncRelayCommand(SubmitCommandHandler);
            CancelCommand = new AsyncRelayCommand(CancelCommandHandler);
        }

        #endregion

        #region Properties

        public override string PageTitle
        {
            get => _displayTextService.ListOfProducts;
            // The title always comes from display text, so setting it does nothing.
            set { }
        }

        public AsyncRelayCommand AddProductCommand { get; }

        public AsyncRelayCommand EditProductCommand { get; }

        public AsyncRelayCommand DeleteCommand { get; }

        public AsyncRelayCommand SubmitCommand { get; }

        public AsyncRelayCommand CancelCommand { get; }

        public ApplicationDetailEntity ApplicationDetail
        {
            get => _applicationDetail;
            set
            {
                _applicationDetail = value;
                OnPropertyChanged(nameof(ApplicationDetail));
                // IsProductAvailable is derived from this value, so it is raised with it.
                OnPropertyChanged(nameof(IsProductAvailable));
            }
        }

        /// <summary>
        /// The page shows its list and buttons only once a product exists; until then only the
        /// add toolbar item is there.
        /// </summary>
        public bool IsProductAvailable => ApplicationDetail?.ProductList.Count > 0;

        /// <summary>
        /// Read from the display text service on every get, so they follow the current language.
        /// </summary>
        public string AddToolbarItemText => _displayTextService.Add;

        public string SubmitText => _displayTextService.Submit;

        public string CancelText => _displayTextService.Cancel;

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing; the products belong to the application given to Initialize(entity).
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the application whose products the page lists. A null argument throws at the first
        /// line and is reported as an error toast, leaving ApplicationDetail unchanged.
        /// </summary>
        public async Task Initialize(ApplicationDetailEntity applicationDetail)
        {
            try
            {
                BeginBusy();
                // While the application has no list of its own, its getter hands out a new empty
                // one each time; storing it keeps the products added to it.
                applicationDetail.ProductList = applicationDetail.ProductList;
                // The setter raises both ApplicationDetail and IsProductAvailable, so the page
                // shows or hides its list at once.
                ApplicationDetail = applicationDetail;
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task AddProductCommandHandler()
        {
            // Checked before BeginBusy, so a second tap while busy is simply dropped.
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // A new product joins the list when it is submitted, and takes the application's
                // area so its dose can be worked out.
                var product = new ProductEntity(_displayTextService)
                {
                    AddToProductListOnSave = true,
                    Hectare = ApplicationDetail?.Hectare
                };

                // The add page is shown first and then initialized with the new product.
                var addProductView = _unityContainer.Resolve<IAddProductView>();
                await _navigationService.NavigateFromRootPage(addProductView, false);
                await addProductView.Initialize(product);
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task EditProductCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // The listed product itself is edited, so the list shows the change on return.
                if (arg is ProductEntity product)
                {
                    var addProductView = _unityContainer.Resolve<IAddProductView>();
                    await _navigationService.NavigateFromRootPage(addProductView, false);
                    // The same add page handles editing; the product passed is the one in the
                    // list, not a copy.
                    await addProductView.Initialize(product);
                }
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task DeleteCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                if (arg is ProductEntity product)
                {
                    // Needs ApplicationDetail set, or this throws and the error toast is shown; a
                    // product not in the list is left alone, since Remove then just returns false.
                    ApplicationDetail.ProductList.Remove(product);
                    // The list itself raises nothing for this derived property, so it is raised
                    // here; removing the last product hides the list and the buttons.
                    OnPropertyChanged(nameof(IsProductAvailable));
                }
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task SubmitCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                // With no products the user gets a warning and stays on the page; nothing is
                // inserted or navigated, and finally still clears busy.
                if (!IsProductAvailable)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterProduct, ToastNotificationType.Warning);
                    return;
                }

                // As for a day without application: the success toast is shown only when the
                // insert returns false, then the list is refreshed and the stack popped to root.
                if (!await _applicationService.InsertApplicationDetail(ApplicationDetail))
                    _dialogService.ShowMessage(PageTitle, _displayTextService.SavedSuccessfully, ToastNotificationType.Success);

                // The application list page resolved from the container is reloaded before
                // popping, so it holds fresh data when it comes into view.
                await _unityContainer.Resolve<IListApplicationView>().Initialize();
                // Pops every page above the root, including this one and the pages before it.
                await _navigationService.PopToRoot(true);
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task CancelCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                // Goes back one page without inserting; products already added stay on the
                // ApplicationDetail object held by the caller.
                await _navigationService.GoBack(false);
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        #endregion
    }
}
