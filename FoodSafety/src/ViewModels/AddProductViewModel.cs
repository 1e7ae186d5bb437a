/*
 * Backs a page for adding a pesticide product to an application's product list, or for editing one
 * already there. Initialize(product) binds the entity, fills in the pesticide's details and limits
 * the unit choices. The trade-name command opens a pesticide picker and gives it a private
 * callback command; when the user picks a pesticide, the callback sets SelectedTradeName, which
 * resets the units and reloads the details and the active ingredient. Submit validates the entry,
 * adds it to the list view model's ProductList when the entry is flagged as new, navigates back
 * and re-initializes that list. ProductDetail must be set before SelectedTradeName is assigned,
 * because the setter writes into it.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Unity;

namespace FoodSafety.ViewModels
{
    public class AddProductViewModel : BaseViewModel, IAddProductViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly IGeneralDataService _generalDataService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// Never exposed to the view; the pesticide picker receives it in
        /// SelectTradeNameCommandHandler and executes it with the pesticide the user chose.
        /// </summary>
        private readonly AsyncRelayCommand _updateSelectedPesticideCommand;

        private ObservableCollection<string> _allMeasureUnits;
        private ProductEntity _productDetail;
        private PesticideEntity _selectedTradeName;
        private string _submitText;

        public AddProductViewModel(IDialogService dialogService, INavigationService navigationService, IUnityContainer unityContainer,
            IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService,
            IGeneralDataService generalDataService) : base(dialogService, displayTextService, applicationContextService)
        {
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _generalDataService = generalDataService;
            _dialogService = dialogService;

            SelectTradeNameCommand = new AsyncRelayCommand(SelectTradeNameCommandHandler);
            SubmitCommand = new AsyncRelayCommand(SubmitCommandHandler);
            CancelCommand = new AsyncRelayCommand(CancelCommandHandler);

            _updateSelectedPesticideCommand = new AsyncRelayCommand(UpdateSelectedPesticideCommandHandler);
        }

        #region Display Text

        public string TradeNameText => _displayTextService.TradeName;

        public string PestText => _displayTextService.Pest;

        public string DoseText => _displayTextService.DosePerHectare;

        public string MeasureUnit1Text => _displayTextService.MeasureUnit1;

        public string QuantityTotalProductText => _displayTextService.QuantityTotalProduct;

        public string MeasureUnit2Text => _displayTextService.MeasureUnit2;

        public string CancelText => _displayTextService.Cancel;

        public string SavedSuccessfullyText => _displayTextService.SavedSuccessfully;

        public string SelectMeasureUnit1Text => _displayTextService.SelectMeasureUnit1;

        public string SelectMeasureUnit2Text => _displayTextService.SelectMeasureUnit2;

        #endregion Display Text

        #region public Properties

        public override string PageTitle
        {
            get => _displayTextService.AddProductDetail;

            // The title always comes from the display text service, so any assignment is ignored.
            set { }
        }

        public AsyncRelayCommand SubmitCommand { get; }

        public AsyncRelayCommand SelectTradeNameCommand { get; }

        public AsyncRelayCommand CancelCommand { get; }

        public ProductEntity ProductDetail
        {
            get => _productDetail;

            set
            {
                _productDetail = value;
                OnPropertyChanged(nameof(ProductDetail));
            }
        }

        public string SubmitText
        {
            get => _submitText;
            set
            {
                _submitText = value;
                OnPropertyChanged(nameof(SubmitText));
            }
        }

        public ObservableCollection<string> AllMeasureUnits
        {
            get => _allMeasureUnits;
            set
            {
                _allMeasureUnits = value;
                OnPropertyChanged(nameof(AllMeasureUnits));
            }
        }

        public PesticideEntity SelectedTradeName
        {
            get => _selectedTradeName;
            // Dereferences ProductDetail without a null check, so Initialize(product) must have
            // run first. Both units are cleared because GetPesticideDetails rebuilds the unit list
            // for the new pesticide, and an old unit may not belong to it. Assigning null clears
            // TradeName and passes null to both lookups.
            set
            {
                _selectedTradeName = value;
                OnPropertyChanged(nameof(SelectedTradeName));
                ProductDetail.TradeName = SelectedTradeName?.PesticideName;
                ProductDetail.MeasureUnit1 = null;
                ProductDetail.MeasureUnit2 = null;
                GetPesticideDetails(SelectedTradeName?.PesticideName);
                GetActiveIngredient(SelectedTradeName?.PesticideId);
            }
        }

        #endregion public Properties

        #region Page Initialization

        /// <summary>
        /// Leaves ProductDetail null, so choosing a trade name after only this overload has run
        /// would fail in the SelectedTradeName setter.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unlike the SelectedTradeName setter, this does not call GetActiveIngredient, so
        /// ActiveIngredient keeps whatever value the incoming product already had.
        /// </summary>
        public async Task Initialize(ProductEntity product)
        {
            try
            {
                BeginBusy();
                ProductDetail = product;
                // Both units are saved before the lookup runs so that the comment's restore step
                // below has values to put back.
                var measureUnit1 = product.MeasureUnit1;
                var measureUnit2 = product.MeasureUnit2;
                GetPesticideDetails(product.TradeName);
                // The new unit list makes its pickers drop the product's units: they are put back.
                product.MeasureUnit2 = measureUnit2;
                product.MeasureUnit1 = measureUnit1;
                // A product flagged to be added on save is a new entry and gets the Submit label;
                // any other product is being edited and gets the Edit label.
                SubmitText = product.AddToProductListOnSave ? _displayTextService.Submit : _displayTextService.Edit;
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex);
                _dialogService.ShowMessage(PageTitle, ex.GenerateUserFriendlyErrorMessage());
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// The checks run in order and only the first failing one shows a message, then the method
        /// returns true. A TotalAmount of "12." is rejected by the EndsWith check, and "0" or
        /// "0.00" is rejected because it converts to 0. MeasureUnit1 is not checked.
        /// </summary>
        private bool IsProductDetailInvalid()
        {
            if (string.IsNullOrWhiteSpace(ProductDetail.TradeName))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterTradeName);
                return true;
            }
            else if (string.IsNullOrWhiteSpace(ProductDetail.PestReason))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterPest);
                return true;
            }
            else if (string.IsNullOrWhiteSpace(ProductDetail.TotalAmount) || (ProductDetail.TotalAmount.EndsWith(".") || Helpers.ConvertStringToDecimalSafe(ProductDetail.TotalAmount) == 0))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterUnit);
                return true;
            }
            else if (string.IsNullOrWhiteSpace(ProductDetail.MeasureUnit2))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterMeasureUnit2);
                return true;
            }

            return false;
        }

        #endregion Page Initialization

        #region Command Handlers

        /// <summary>
        /// The view is resolved, navigated to, and only then handed the callback command. The busy
        /// flag is cleared as soon as this method returns, before the user has picked anything.
        /// </summary>
        private async Task SelectTradeNameCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                var view = _unityContainer.Resolve<IPesticideView>();
                await _navigationService.NavigateFromRootPage(view);
                await view.Initialize(_updateSelectedPesticideCommand);
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex);
                _dialogService.ShowMessage(PageTitle, ex.GenerateUserFriendlyErrorMessage());
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task SubmitCommandHandler()
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }

                // Validation runs before BeginBusy, so a failed check shows its message without
                // marking the page busy.
                if (IsProductDetailInvalid())
                {
                    return;
                }

                BeginBusy();
                // Resolved from the container; the ApplicationDetail read below comes from the
                // instance the container returns.
                var listProductViewModel = _unityContainer.Resolve<IListProductViewModel>();

                if (ProductDetail.AddToProductListOnSave)
                {
                    listProductViewModel.ApplicationDetail.ProductList.Add(ProductDetail);
                    // The flag is reset so that submitting the same entity again, for example
                    // after reopening it for editing, does not add it to the list a second time.
                    ProductDetail.AddToProductListOnSave = false;
                }
                    
                await _navigationService.GoBack();
                // Runs for both new and edited products so the list page reloads its
                // ApplicationDetail after returning to it.
                await listProductViewModel.Initialize(listProductViewModel.ApplicationDetail);
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex);
                _dialogService.ShowMessage(PageTitle, ex.GenerateUserFriendlyErrorMessage());
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// Only navigates back. Any changes already written into ProductDetail through bindings are
        /// not reverted here.
        /// </summary>
        private async Task CancelCommandHandler()
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }

                BeginBusy();
                await _navigationService.GoBack();
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex);
                _dialogService.ShowMessage(PageTitle, ex.GenerateUserFriendlyErrorMessage());
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task UpdateSelectedPesticideCommandHandler(object arg)
        {
            try
            {
                BeginBusy();

                // Any argument that is not a PesticideEntity is ignored, and the current selection
                // is kept.
                if (arg is PesticideEntity tradeName)
                {
                    SelectedTradeName = tradeName;
                }
            }
            catch (Exception ex)
            {
                _loggingService.Error(ex);
                _dialogService.ShowMessage(PageTitle, ex.GenerateUserFriendlyErrorMessage());
            }
            finally
            {
                EndBusy();
            }
        }

        #endregion Command Handlers

        /// <summary>
        /// If the service finds a product for the trade name, its pest reason and both intervals
        /// are copied into ProductDetail. Otherwise the existing values stay and the measurement
        /// remains empty.
        /// </summary>
        private void GetPesticideDetails(string tradeName)
        {
            string measurement = string.Empty;
            ProductEntity product = _generalDataService.GetPesticideDetails(tradeName);

            if (product != null)
            {
                ProductDetail.PestReason = product.PestReason;
                ProductDetail.PreHarvestInterval = product.PreHarvestInterval;
                ProductDetail.ReEntryInterval = product.ReEntryInterval;

                measurement = product.MeasureUnit2;
            }


            // The unit list is narrowed to the family of the looked-up MeasureUnit2. For example,
            // "Gramos" or "Kilogramos" gives Kilogramos and Gramos, while a volume unit gives
            // Litro and Mililitros. An unknown unit, an empty one, or a trade name with no product
            // offers all four units.
            switch (measurement)
            {
                case "Gramos":
                case "Kilogramos":
                    AllMeasureUnits = new ObservableCollection<string> { "Kilogramos", "Gramos" };
                    break;
                case "Mililitros":
                case "Litro":
                    AllMeasureUnits = new ObservableCollection<string> { "Litro", "Mililitros" };
                    break;
                default:
                    AllMeasureUnits = new ObservableCollection<string> { "Kilogramos", "Gramos", "Mililitros", "Litro" };
                    break;
            }
        }

        /// <summary>
        /// Always replaces ActiveIngredient with the service result, including when the id is null
        /// because no pesticide is selected.
        /// </summary>
        private void GetActiveIngredient(int? pesticideId)
        {
            ProductDetail.ActiveIngredient = _generalDataService.GetActiveIngredient(pesticideId);
        }
    }
}
