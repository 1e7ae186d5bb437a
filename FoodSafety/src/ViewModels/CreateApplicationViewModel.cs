/*
 * Drives the page for creating or editing an application detail record. Initialize(int?) fills the
 * weather, finality and method pick lists, loads the record from the application service, and
 * copies its values into the page's selection, flag and time properties. Those properties write
 * straight back into ApplicationDetail, so the record must be loaded before any of them is set.
 * Submit runs IsApplicationDetailInvalid first. A record marked as not an application is then
 * inserted and the app returns to the root page; any other record opens the product list page,
 * plus an add-product page seeded from the record when it has no products yet. The ranch picker
 * page reports its choice back through a private command.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Unity;

namespace FoodSafety.ViewModels
{
    /// <summary>
    /// Every command handler wraps its work in BeginBusy/EndBusy and handles an exception by
    /// logging it and showing a warning toast titled with PageTitle. The three user-triggered
    /// handlers also return early while IsBusy is set, so a second tap during navigation does
    /// nothing.
    /// </summary>
    public class CreateApplicationViewModel : BaseViewModel, ICreateApplicationViewModel
    {
        private readonly IApplicationContextService _applicationContextService;
        private readonly IApplicationService _applicationService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly ILookupService _lookupService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// Kept private rather than exposed like the other commands. It is handed to the ranch
        /// page, which can pass the chosen name back to UpdateSelectedRanchCommandHandler.
        /// </summary>
        private readonly AsyncRelayCommand _updateSelectedRanchCommand;
        private ObservableCollection<string> _allFinality;
        private ObservableCollection<string> _allMethodOfApplication;
        private ObservableCollection<string> _allWeather;
        private ApplicationDetailEntity _applicationDetail;
        private TimeSpan _endTimeSpan;
        private bool _isDSARanch;
        private bool _isNotAnApplication;
        private string _selectedFinality;
        private string _selectedMethodOfApplication;
        private string _selectedRanch;
        private string _selectedWeather;
        /// <summary>
        /// Picked time of day only. The StartTimeSpan setter joins it to the current date to build
        /// the record's StartDateTime.
        /// </summary>
        private TimeSpan _startTimeSpan;

        /// <summary>
        /// Only the IsNotAnApplication setter assigns this, so the label stays null until
        /// Initialize sets that flag.
        /// </summary>
        private string _submitText;

        /// <summary>
        /// Only stores the services and builds the commands. Nothing is loaded until
        /// Initialize(int?) runs.
        /// </summary>
        public CreateApplicationViewModel(IDialogService dialogService, IApplicationService applicationService, INavigationService navigationService, IUnityContainer unityContainer, IDisplayTextService displayTextService, ILoggingService loggingService, IApplicationContextService applicationContextService, ILookupService lookupService) : base(dialogService, displayTextService, applicationContextService)
        {
            _applicationService = applicationService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _displayTextService = displayTextService;
            _loggingService = loggingService;
            _lookupService = lookupService;
            _applicationContextService = applicationContextService;
            _dialogService = dialogService;

            SubmitCommand = new AsyncRelayCommand(SubmitCommandHandler);
            CancelCommand = new AsyncRelayCommand(CancelCommandHandler);
            SelectRanchCommand = new AsyncRelayCommand(SelectRanchCommandHandler);
            _updateSelectedRanchCommand = new AsyncRelayCommand(UpdateSelectedRanchCommandHandler);
        }

        public override string PageTitle
        {
            get => _displayTextService.CreateApplicationDetail;
            // Assignments are ignored, and the title always comes from the display text service.
            set { }
        }

        public AsyncRelayCommand SubmitCommand { get; }

        public AsyncRelayCommand CancelCommand { get; }

        public AsyncRelayCommand SelectRanchCommand { get; }

        public string NoApplicationText => _displayTextService.NoApplication;

        public string RanchText => _displayTextService.Ranch;

        public string StartTimeText => _displayTextService.StartTime;

        public string DateText => _displayTextService.StartDate;

        public string BlockLotSectorText => _displayTextService.BlockLotSector;

        public string HectareText => _displayTextService.Hectare;

        public string MethodOfApplicationText => _displayTextService.MethodOfApplication;

        public string EquipmentUsedText => _displayTextService.EquipmentUsed;

        public string EndTimeText => _displayTextService.EndTime;

        public string EndText => _displayTextService.End;

        public string FinalityText => _displayTextService.Finality;

        public string NameOfTechnicianText => _displayTextService.NameOfTechnician;

        public string TemperatureText => _displayTextService.Temperature;

        public string WeatherText => _displayTextService.Weather;

        public string NameOfApplicatorText => _displayTextService.NameOfApplicator;

        public string AddProductText => _displayTextService.AddProduct;

        public string CancelText => _displayTextService.Cancel;

        public string SelectFinalityText => _displayTextService.SelectFinality;

        public string SelectWeatherText => _displayTextService.Weather;

        public string SelectRanchText
        {
            get
            {

                // Once a ranch is chosen the button shows its name. A null, empty or whitespace
                // name falls back to the prompt text.
                if (!string.IsNullOrWhiteSpace(SelectedRanch))
                    return SelectedRanch;

                return _displayTextService.SelectRanch;
            }
        }

        /// <summary>
        /// Derived from IsNotAnApplication. That setter raises the change for this property too,
        /// because nothing else does.
        /// </summary>
        public bool IsAnApplication => !IsNotAnApplication;

        public string DSARanchText => _displayTextService.DsaRanch;

        /// <summary>
        /// Derived from IsDSARanch, whose setter raises the change for it.
        /// </summary>
        public bool IsAlternateRanch => !IsDSARanch;

        public string AlternativeRanchIdentifier => _displayTextService.AlternativeRanchIdentifier;

        /// <summary>
        /// Holds the record being edited. The selection, flag and time setters write into it, but
        /// replacing it does not refresh those properties.
        /// </summary>
        public ApplicationDetailEntity ApplicationDetail
        {
            get => _applicationDetail;
            set
            {
                _applicationDetail = value;
                OnPropertyChanged(nameof(ApplicationDetail));
            }
        }

        public ObservableCollection<string> AllMethodOfApplication
        {
            get => _allMethodOfApplication;
            set
            {
                _allMethodOfApplication = value;
                OnPropertyChanged(nameof(AllMethodOfApplication));
            }
        }

        public ObservableCollection<string> AllWeather
        {
            get => _allWeather;
            set
            {
                _allWeather = value;
                OnPropertyChanged(nameof(AllWeather));
            }
        }

        public ObservableCollection<string> AllFinality
        {
            get => _allFinality;
            set
            {
                _allFinality = value;
                OnPropertyChanged(nameof(AllFinality));
            }
        }

        public string SelectedRanch
        {
            get => _selectedRanch;
            set
            {
                _selectedRanch = value;
                OnPropertyChanged(nameof(SelectedRanch));
                // SelectRanchText is computed from this value, so its binding is refreshed here as
                // well.
                OnPropertyChanged(nameof(SelectRanchText));
                // Writes through to the record. ApplicationDetail must already be set or this
                // throws a NullReferenceException; the same holds for the other selection, flag
                // and time setters.
                ApplicationDetail.DsaRanchName = SelectedRanch;
            }
        }

        public string SelectedMethodOfApplication
        {
            get => _selectedMethodOfApplication;
            set
            {
                _selectedMethodOfApplication = value;
                OnPropertyChanged(nameof(SelectedMethodOfApplication));
                ApplicationDetail.Metodo = SelectedMethodOfApplication;
            }
        }

        public string SelectedWeather
        {
            get => _selectedWeather;
            set
            {
                _selectedWeather = value;
                OnPropertyChanged(nameof(SelectedWeather));
                ApplicationDetail.WeatherCondition = SelectedWeather;
            }
        }

        public string SelectedFinality
        {
            get => _selectedFinality;
            set
            {
                _selectedFinality = value;
                OnPropertyChanged(nameof(SelectedFinality));
                ApplicationDetail.Finalidad = SelectedFinality;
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

        public bool IsNotAnApplication
        {
            get => _isNotAnApplication;
            set
            {
                _isNotAnApplication = value;
                OnPropertyChanged(nameof(IsNotAnApplication));
                OnPropertyChanged(nameof(IsAnApplication));
                // True gives the Submit label, because such a record is inserted directly on
                // submit. False gives the Add Product label, because submitting leads to the
                // product pages.
                SubmitText = IsNotAnApplication ? _displayTextService.Submit : _displayTextService.AddProduct;
                ApplicationDetail.IsNotAnApplication = IsNotAnApplication;
            }
        }

        public bool IsDSARanch
        {
            get => _isDSARanch;
            set
            {
                _isDSARanch = value;
                OnPropertyChanged(nameof(IsDSARanch));
                OnPropertyChanged(nameof(IsAlternateRanch));

                ApplicationDetail.IsDSARanch = IsDSARanch;

                // Switching to an alternate ranch clears the chosen ranch name, which also clears
                // DsaRanchName. Switching back clears the alternative identifier, so the record
                // keeps only one of the two ranch identifiers.
                if (!IsDSARanch)
                    SelectedRanch = null;

                if (IsDSARanch)
                    ApplicationDetail.AlternativeRanchIdentifier = null;
            }
        }

        public TimeSpan StartTimeSpan
        {
            get => _startTimeSpan;
            set
            {
                _startTimeSpan = value;
                OnPropertyChanged(nameof(StartTimeSpan));
                // Only the time comes from the picker; the date is always the current date from
                // the application context. For example, a picker value of 14:30 on a current date
                // of the 5th gives a StartDateTime of the 5th at 14:30, whatever StartDate holds.
                ApplicationDetail.StartDateTime = _applicationContextService.CurrentDateTime.Date.Add(value);
            }
        }

        public TimeSpan EndTimeSpan
        {
            get => _endTimeSpan;
            set
            {
                _endTimeSpan = value;
                OnPropertyChanged(nameof(EndTimeSpan));
                // Follows the same rule as StartTimeSpan: the current date plus the picked time.
                ApplicationDetail.EndDateTime = _applicationContextService.CurrentDateTime.Date.Add(value);
            }
        }

        public Task Initialize()
        {
            // Does no loading. The page's data comes from the overload that takes a record id.
            return Task.CompletedTask;
        }

        public async Task Initialize(int? applicationDetailId)
        {
            try
            {
                BeginBusy();

                // Each call builds new collections, replacing any left by an earlier Initialize.
                AllWeather = new ObservableCollection<string>(_lookupService.GetAllWeather());
                AllFinality = new ObservableCollection<string>(_lookupService.GetAllFinality());
                AllMethodOfApplication = new ObservableCollection<string>(_lookupService.GetAllMethodOfApplication());

                // Must be assigned before any setter below runs, because each of them writes into
                // this object. The id is null for a new record.
                ApplicationDetail = _applicationService.GetApplicationDetail(applicationDetailId);

                if (applicationDetailId.HasValue)
                {
                    // The flag is set before the ranch name because its setter clears one of the
                    // ranch identifiers. For a stored DSA record it clears
                    // AlternativeRanchIdentifier, and the stored name is then restored. For an
                    // alternate record it sets SelectedRanch to null, which empties DsaRanchName
                    // before the next line reads it.
                    IsDSARanch = ApplicationDetail.IsDSARanch;

                    SelectedRanch = ApplicationDetail.DsaRanchName;
                    SelectedFinality = ApplicationDetail.Finalidad;
                    SelectedWeather = ApplicationDetail.WeatherCondition;
                    SelectedMethodOfApplication = ApplicationDetail.Metodo;

                    // When an existing record is edited, the time pickers start at the stored
                    // times (midnight when none is stored). The setters put today's date in front
                    // of them in StartDateTime and EndDateTime.
                    StartTimeSpan = ApplicationDetail.StartDateTime?.TimeOfDay ?? TimeSpan.Zero;
                    EndTimeSpan = ApplicationDetail.EndDateTime?.TimeOfDay ?? TimeSpan.Zero;
                }
                else
                {
                    IsDSARanch = true;
                    // A new record starts with both pickers at the current time of day. Submitted
                    // as an application on the same day, it fails the end-after-start check until
                    // the end time is moved later.
                    StartTimeSpan = EndTimeSpan = _applicationContextService.CurrentDateTime.TimeOfDay;
                    ApplicationDetail.StartDate = ApplicationDetail.EndDate = _applicationContextService.CurrentDateTime.Date;
                    // The dates raise no change of their own: the date pickers are told here.
                    OnPropertyChanged(nameof(ApplicationDetail));
                    // The chained assignment runs right to left, and each setter receives
                    // string.Empty. The record's ranch, finality, weather and method fields
                    // therefore start empty rather than null.
                    SelectedRanch = SelectedFinality = SelectedWeather = SelectedMethodOfApplication = string.Empty;
                }

                // Set last on both paths. Besides writing the flag back to the record, it chooses
                // the submit button label.
                IsNotAnApplication = ApplicationDetail.IsNotAnApplication;
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), Plugin.Toasts.ToastNotificationType.Warning);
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
                // Checked before validation and before BeginBusy, so taps during a running submit
                // are dropped.
                if (IsBusy)
                    return;

                // Validation shows its own warning, and the handler stops here without entering
                // the busy state.
                if (IsApplicationDetailInvalid())
                    return;

                BeginBusy();

                if (IsNotAnApplication)
                {
                    if (!await _applicationService.InsertApplicationDetail(ApplicationDetail))
                        _dialogService.ShowMessage(PageTitle, _displayTextService.SavedSuccessfully, Plugin.Toasts.ToastNotificationType.Success);

                    // The list page is reinitialized before the app returns to the root.
                    await _unityContainer.Resolve<IListApplicationView>().Initialize();
                    await _navigationService.PopToRoot(true);
                }
                else
                {
                    var view = _unityContainer.Resolve<IListProductView>();
                    // Navigate to Product list page before initializing (so that infinite scrolling can happen)
                    await _navigationService.NavigateFromRootPage(view, false);
                    // This path does not insert the record; it hands it to the product list page.
                    await view.Initialize(ApplicationDetail);

                    // Only a record with no products yet gets a first product. That product is
                    // prefilled from the record's hectare, pest, product, ingredient, interval and
                    // unit fields, with AddToProductListOnSave set.
                    if (ApplicationDetail.ProductList.Count == 0)
                    {
                        var product = new ProductEntity(_displayTextService)
                        {
                            AddToProductListOnSave = true,
                            Hectare = ApplicationDetail.Hectare,
                            PestReason = ApplicationDetail.Plaga,
                            TradeName = ApplicationDetail.Productco,
                            ActiveIngredient = ApplicationDetail.Pesticide,
                            PreHarvestInterval = ApplicationDetail.DiasACosecha,
                            ReEntryInterval = ApplicationDetail.IntervaloDeEntrada,
                            MeasureUnit1 = ApplicationDetail.Metrics,
                            MeasureUnit2 = ApplicationDetail.SecondMetrics
                        };

                        var addProductView = _unityContainer.Resolve<IAddProductView>(); // Navigate to Add Product page
                        await _navigationService.NavigateFromRootPage(addProductView, false);
                        await addProductView.Initialize(product);
                    }
                }
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), Plugin.Toasts.ToastNotificationType.Warning);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task CancelCommandHandler()
        {
            try
            {
                if (IsBusy)
                    return;

                BeginBusy();

                // Goes back without saving. Values already written into ApplicationDetail remain
                // in that object.
                await _navigationService.GoBack(false);
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), Plugin.Toasts.ToastNotificationType.Warning);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task SelectRanchCommandHandler()
        {
            try
            {
                if (IsBusy)
                    return;

                // The picker applies only to DSA ranches. An alternate ranch uses
                // AlternativeRanchIdentifier instead.
                if (!IsDSARanch)
                    return;

                BeginBusy();

                var view = _unityContainer.Resolve<IRanchView>();
                // Navigate to Ranch page before initializing
                await _navigationService.NavigateFromRootPage(view, false);
                // The ranch page receives the private command. Running it with a ranch name sets
                // SelectedRanch.
                await view.Initialize(_updateSelectedRanchCommand);
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), Plugin.Toasts.ToastNotificationType.Warning);
            }
            finally
            {
                EndBusy();
            }
        }

        private async Task UpdateSelectedRanchCommandHandler(object arg)
        {
            try
            {
                // Unlike the user-triggered handlers, this one does not check IsBusy.
                BeginBusy();

                // A non-string or blank argument leaves the current ranch unchanged.
                if (arg is string data && !string.IsNullOrWhiteSpace(data))
                    SelectedRanch = data;
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), Plugin.Toasts.ToastNotificationType.Warning);
            }
            finally
            {
                EndBusy();
            }
        }

        private bool IsApplicationDetailInvalid()
        {
            // The ranch checks apply to every record, including one marked as not an application.
            if (IsDSARanch && string.IsNullOrWhiteSpace(SelectedRanch))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterDsaRanchName, Plugin.Toasts.ToastNotificationType.Warning);
                return true;
            }

            if (IsAlternateRanch && string.IsNullOrWhiteSpace(ApplicationDetail.AlternativeRanchIdentifier))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterAlternativeRanchIdentifier, Plugin.Toasts.ToastNotificationType.Warning);
                return true;
            }

            // The field checks below apply only to real applications. A record marked as not an
            // application goes straight to the service check.
            if (!IsNotAnApplication)
            {
                if (string.IsNullOrWhiteSpace(ApplicationDetail.Bloques))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterBlock, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (IsBlockInValid(ApplicationDetail.Bloques))
                    return true;

                // Hectare must be non-blank, must not end with a dot, and must not convert to zero
                // through the helper. So '12.5' passes, while '12.' and a blank value are
                // rejected.
                if (string.IsNullOrWhiteSpace(ApplicationDetail.Hectare)
                    || ApplicationDetail.Hectare.EndsWith(".")
                    || Helpers.ConvertStringToDecimalSafe(ApplicationDetail.Hectare) == 0)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterHectare, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (string.IsNullOrWhiteSpace(SelectedMethodOfApplication))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterMethod, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (string.IsNullOrWhiteSpace(ApplicationDetail.Macuinaria))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterEquipmentUsed, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (string.IsNullOrWhiteSpace(ApplicationDetail.Temperature))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterTemperature, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (string.IsNullOrWhiteSpace(SelectedWeather))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterWeather, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (string.IsNullOrWhiteSpace(SelectedFinality))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterFinality, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (string.IsNullOrWhiteSpace(ApplicationDetail.TechnicianName))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterNameOfTechnician, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                if (string.IsNullOrWhiteSpace(ApplicationDetail.OperatorName))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterOperatorName, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                //Validates the EndDate against the StartDate.
                if (ApplicationDetail.EndDate.Date < ApplicationDetail.StartDate.Date)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterEndDateGreaterThan, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }

                //Validates the EndDateTime against the StartDateTime.
                if (!IsNotAnApplication && ApplicationDetail.EndDate.Date == ApplicationDetail.StartDate.Date && ApplicationDetail.EndDate.Date.Add(EndTimeSpan) <= ApplicationDetail.StartDate.Date.Add(StartTimeSpan))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterEndTimeGreaterThan, Plugin.Toasts.ToastNotificationType.Warning);
                    return true;
                }
            }

            // The application service makes the final check, for every record that passed the
            // local checks.
            if (!_applicationService.IsApplicationDetailValid(ApplicationDetail))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterValidateApplicationDetailError, Plugin.Toasts.ToastNotificationType.Warning);
                return true;
            }

            return false;
        }

        private bool IsBlockInValid(string block)
        {
            // Each comma-separated block must be exactly two letters or digits. 'A1,B2' passes,
            // 'A1,B' reports 'B', and 'A1, B2' reports ' B2' because the space fails the pattern.
            var invalidBlocks = block.Split(',')
                .Where(b => !Regex.IsMatch(b, "^[A-Za-z\\d]+$") || b.Length != 2)
                .ToList();

            // A leading or trailing comma yields an empty entry, which the pattern already
            // rejects. This branch reports it before the count check; when the empty entry is the
            // only bad block, the message shows just the header text.
            if (block.EndsWith(",") || block.StartsWith(","))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidBlock + Environment.NewLine +
                                                      string.Join(",", invalidBlocks), Plugin.Toasts.ToastNotificationType.Warning);
                return true;
            }

            if (invalidBlocks.Count > 0)
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidBlock + Environment.NewLine +
                                                      string.Join(",", invalidBlocks), Plugin.Toasts.ToastNotificationType.Warning);
                return true;
            }

            // Reached only when no entry failed and the string has no comma at either end.
            return false;
        }
    }
}
