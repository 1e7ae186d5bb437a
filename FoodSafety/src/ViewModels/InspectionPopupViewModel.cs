/*
 * Backs a popup that lists inspection method types and, when one is picked, opens the
 * create-inspection view with a new inspection prefilled from a given inspection. A caller first
 * runs the two-argument Initialize with the current inspection and the inspection list. That call
 * stores both and loads the method type names from the lookup service into MethodTypeList. The
 * select command copies more location fields the further down the chosen type sits, closes the
 * popup and hands the new inspection, the same list and a title on. The cancel command closes the
 * popup, reinitializes the inspection list view and steps back; all three share the base busy flag
 * and report exceptions by logging and an error toast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;
using FoodSafety.Views.Interfaces;
using Unity;

namespace FoodSafety.ViewModels
{
    public class InspectionPopupViewModel : BaseViewModel, IInspectionPopupViewModel
    {
        #region Fields

        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly ILoggingService _loggingService;
        private readonly ILookupService _lookupService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// The inspection whose date, time, ranch and location fields seed the new one; it is set
        /// only by Initialize, and while it is null the select command does nothing.
        /// </summary>
        private InspectionEntity _inspectionDetail;
        /// <summary>
        /// Never read here except to be passed unchanged to the create-inspection view.
        /// </summary>
        private List<InspectionEntity> _inspectionList;
        private ObservableCollection<string> _methodTypeList;

        #endregion

        #region Constructors

        public InspectionPopupViewModel(IDialogService dialogService, IDisplayTextService displayTextService,
            IApplicationContextService applicationContextService, ILoggingService loggingService,
            ILookupService lookupService, IUnityContainer unityContainer, INavigationService navigationService) : base(
            dialogService, displayTextService, applicationContextService)
        {
            _displayTextService = displayTextService;
            _dialogService = dialogService;
            _loggingService = loggingService;
            _lookupService = lookupService;
            _unityContainer = unityContainer;
            _navigationService = navigationService;

            CancelCommand = new AsyncRelayCommand(CancelCommandHandler);
            SelectTypeCommand = new AsyncRelayCommand(SelectTypeCommandHandler);
        }

        #endregion

        #region Properties

        /// <summary>
        /// A plain auto-property that nothing in this class assigns, so error toasts raised here
        /// carry whatever title a caller set, or null.
        /// </summary>
        public override string PageTitle { get; set; }

        public AsyncRelayCommand CancelCommand { get; }

        public AsyncRelayCommand SelectTypeCommand { get; }

        //Texts
        public string CancelText => _displayTextService.Cancel;

        public string SelectInspectionMethodText => _displayTextService.SelectInspectionType;

        public string OkText => _displayTextService.Add;

        public ObservableCollection<string> MethodTypeList
        {
            get => _methodTypeList;
            set
            {
                _methodTypeList = value;
                OnPropertyChanged(nameof(MethodTypeList));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does no work; MethodTypeList stays null until the two-argument overload runs.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Contains no await, so the whole body, busy flag included, completes before the returned
        /// task is handed back.
        /// </summary>
        public async Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList)
        {
            try
            {
                BeginBusy();

                _inspectionDetail = inspection;
                _inspectionList = inspectionList;

                // A new collection replaces the old one, so the setter raises a single change
                // notice for the bound list.
                MethodTypeList = new ObservableCollection<string>(_lookupService.GetAllInspectionMethodTypes());
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    Plugin.Toasts.ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// Order matters: the popup is closed first, then the inspection list view resolved from
        /// the container is reinitialized, then the navigation service steps back; a failure at any
        /// step skips the rest and shows an error toast.
        /// </summary>
        private async Task CancelCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();

                await PopupNavigation.PopAsync();

                await _unityContainer.Resolve<IListInspectionView>().Initialize();
                await _navigationService.GoBack(false);
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    Plugin.Toasts.ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// args is the tapped entry from MethodTypeList; anything that is not a string is ignored
        /// and only the busy flag is toggled.
        /// </summary>
        private async Task SelectTypeCommandHandler(object args)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                if (args is string type)
                {
                    if (_inspectionDetail != null)
                    {
                        // Every new inspection gets the date, time, ranch flag, ranch and
                        // alternate ranch and is editable; location fields are added by the switch
                        // below.
                        var inspection = new InspectionEntity(_displayTextService)
                        {
                            InspectionDate = _inspectionDetail.InspectionDate,
                            InspectionTime = _inspectionDetail.InspectionTime,
                            IsDSARanch = _inspectionDetail.IsDSARanch,
                            Ranch = _inspectionDetail.Ranch,
                            AltRanch = _inspectionDetail.AltRanch,
                            IsEditable = true
                        };

                        // Matching is exact text in English or Spanish, and each level copies one
                        // more field: Hoop or Tunnel gets Valve, Sampling Point adds Hoop, Sampled
                        // Leaf adds SamplePoint, Plague adds SampledLeaf. A type with no case, for
                        // example different casing, copies no location fields but still opens the
                        // view.
                        switch (type)
                        {
                            case "Hoop":
                            case "Tunnel":
                                inspection.Valve = _inspectionDetail.Valve;
                                break;
                            case "Sampling Point":
                            case "Punto de Muestreo":
                                inspection.Valve = _inspectionDetail.Valve;
                                inspection.Hoop = _inspectionDetail.Hoop;
                                break;
                            case "Sampled Leaf":
                            case "Hoja Muestreada":
                                inspection.Valve = _inspectionDetail.Valve;
                                inspection.Hoop = _inspectionDetail.Hoop;
                                inspection.SamplePoint = _inspectionDetail.SamplePoint;
                                break;
                            case "Plague":
                            case "Plaga":
                                inspection.Valve = _inspectionDetail.Valve;
                                inspection.Hoop = _inspectionDetail.Hoop;
                                inspection.SamplePoint = _inspectionDetail.SamplePoint;
                                inspection.SampledLeaf = _inspectionDetail.SampledLeaf;
                                break;
                        }

                        // The view is resolved before the popup closes, so a resolve failure
                        // leaves the popup open and the error toast shows over it.
                        var createInspectionView = _unityContainer.Resolve<ICreateInspectionView>();
                        await PopupNavigation.PopAsync();
                        await createInspectionView.Initialize(inspection, _inspectionList,
                            _displayTextService.CreateInspectionDetail);
                    }
                }
            }
            catch (Exception exception)
            {
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    Plugin.Toasts.ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        #endregion
    }
}
