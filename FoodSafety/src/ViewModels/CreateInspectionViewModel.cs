/*
 * Backs the screen for creating, editing and browsing crop inspections, with commands bound to
 * buttons and labels read from the display text service. Initialize hands in one inspection plus
 * the list it belongs to. Picker handlers push a child view and give it a private update command,
 * which later writes the chosen value into the Selected properties and through them into
 * InspectionDetail. Submit validates, saves through the inspection service, adds or replaces the
 * item in the shared list, then opens a popup that gets the same list. Previous and Next move
 * InspectionDetail through that list, and every handler logs an exception and shows it as an error
 * toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Toasts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Unity;
using IListInspectionView = FoodSafety.Views.Interfaces.IListInspectionView;
using IRanchView = FoodSafety.Views.Interfaces.IRanchView;

namespace FoodSafety.ViewModels
{
    /// <summary>
    ///     Class CreateInspectionViewModel.
    /// </summary>
    /// <seealso cref="FoodSafety.ViewModels.BaseViewModel" />
    /// <seealso cref="FoodSafety.ViewModels.Interfaces.ICreateInspectionViewModel" />
    public class CreateInspectionViewModel : BaseViewModel, ICreateInspectionViewModel
    {
        private readonly IApplicationContextService _applicationContextService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly IGeneralDataService _generalDataService;
        private readonly IInspectionService _inspectionService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Resolves the child views (ranch, sample leaf, plague or disease, list, popup) at the
        /// moment each handler needs one, not at construction.
        /// </summary>
        private readonly IUnityContainer _unityContainer;


        /// <summary>
        /// The three update commands are never bound to the page. Each is handed to a picker view,
        /// which runs it with the picked string as its argument.
        /// </summary>
        private readonly AsyncRelayCommand _updateSelectedPlagueOrDiseaseCommand;
        private readonly AsyncRelayCommand _updateSelectedRanchCommand;
        private readonly AsyncRelayCommand _updateSelectedSampleLeafCommand;
        private readonly IDeviceInfoService _deviceInfoService;
        /// <summary>
        /// The inspection being shown. The Selected setters write into it, so it must be set
        /// through Initialize before any of them run.
        /// </summary>
        private InspectionEntity _inspectionDetail;
        /// <summary>
        /// Shared with the popup view and changed in place by Submit, Previous and Next. Initialize
        /// replaces a null with an empty list, so the FindIndex and Add calls in Submit need no
        /// null check.
        /// </summary>
        private List<InspectionEntity> _inspectionList;
        private string _pageTitle;

        /// <summary>
        /// The three Selected fields mirror values on InspectionDetail for binding. Only their
        /// setters copy into the entity; nothing copies from the entity back into these fields.
        /// </summary>
        private string _selectedPlagueOrDisease;
        private string _selectedRanch;
        private string _selectedSampleLeaf;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CreateInspectionViewModel" /> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="displayTextService">The display text service.</param>
        public CreateInspectionViewModel(IDialogService dialogService, IDisplayTextService displayTextService,
            ILoggingService loggingService, IApplicationContextService applicationContextService,
            IUnityContainer unitContainer, INavigationService navigationService,
            IInspectionService inspectionService, IGeneralDataService generalDataService,
            IDeviceInfoService deviceInfoService)
            : base(dialogService, displayTextService, applicationContextService)
        {
            // The services are stored for the handlers. The base class gets its own copies of the
            // dialog, display text and application context services.
            _displayTextService = displayTextService;
            _dialogService = dialogService;
            _applicationContextService = applicationContextService;
            _loggingService = loggingService;
            _unityContainer = unitContainer;
            _navigationService = navigationService;
            _inspectionService = inspectionService;
            _generalDataService = generalDataService;
            _deviceInfoService = deviceInfoService;
            // Each public command wraps a private parameterless handler. The handlers use IsBusy
            // and BeginBusy/EndBusy to drop taps that arrive while another operation is running.
            SelectRanchCommand = new AsyncRelayCommand(SelectRanchCommandHandler);
            SelectPlagueOrDiseaseCommand = new AsyncRelayCommand(SelectPlagueOrDiseaseCommandHandler);
            SelectSampleLeafCommand = new AsyncRelayCommand(SelectSampleLeafCommandHandler);
            SubmitCommand = new AsyncRelayCommand(SubmitCommandHandler);
            TakePhotoCommand = new AsyncRelayCommand(TakePhotoCommandHandler);
            CancelCommand = new AsyncRelayCommand(CancelCommandHandler);
            PreviousInspectionCommand = new AsyncRelayCommand(PreviousInspectionCommandHandler);
            NextInspectionCommand = new AsyncRelayCommand(NextInspectionCommandHandler);
            ScanBarcodeCommand = new AsyncRelayCommand(ScanBarcodeCommandHandler);
            // These wrap handlers that take an object argument, because the picker view passes its
            // selection when it executes the command.
            _updateSelectedRanchCommand = new AsyncRelayCommand(UpdateSelectedRanchCommandHandler);
            _updateSelectedPlagueOrDiseaseCommand =
                new AsyncRelayCommand(UpdateSelectedPlagueOrDiseaseCommandHandler);
            _updateSelectedSampleLeafCommand =
                new AsyncRelayCommand(UpdateSelectedSampleLeafCommandHandler);
        }

        /// <summary>
        ///     Gets or sets the page title.
        /// </summary>
        /// <value>The page title.</value>
        public override string PageTitle
        {
            get => _pageTitle;
            set
            {
                // The field is set before the change event is raised, so bindings that read
                // PageTitle in response see the new value. Toasts use PageTitle as their heading.
                _pageTitle = value;
                OnPropertyChanged(nameof(this.PageTitle));
            }
        }

        /// <summary>
        ///     Gets the scan barcode command.
        /// </summary>
        /// <value>The scan barcode command.</value>
        public AsyncRelayCommand ScanBarcodeCommand { get; }

        /// <summary>
        ///     Gets the select ranch command.
        /// </summary>
        /// <value>The select ranch command.</value>
        public AsyncRelayCommand SelectRanchCommand { get; }

        /// <summary>
        ///     Gets the submit command.
        /// </summary>
        /// <value>The submit command.</value>
        public AsyncRelayCommand SubmitCommand { get; }

        /// <summary>
        ///     Gets the select plague or disease command.
        /// </summary>
        /// <value>The select plague or disease command.</value>
        public AsyncRelayCommand SelectPlagueOrDiseaseCommand { get; }

        /// <summary>
        ///     Gets the select sample leaf command.
        /// </summary>
        /// <value>The select sample leaf command.</value>
        public AsyncRelayCommand SelectSampleLeafCommand { get; }

        /// <summary>
        ///     Gets the cancle command.
        /// </summary>
        /// <value>The cancle command.</value>
        public AsyncRelayCommand CancelCommand { get; }

        /// <summary>
        ///     Gets the take photo command.
        /// </summary>
        /// <value>The take photo command.</value>
        public AsyncRelayCommand TakePhotoCommand { get; }

        /// <summary>
        ///     Gets the previous inspection command.
        /// </summary>
        /// <value>The previous inspection command.</value>
        public AsyncRelayCommand PreviousInspectionCommand { get; }

        /// <summary>
        ///     Gets the next inspection command.
        /// </summary>
        /// <value>The next inspection command.</value>
        public AsyncRelayCommand NextInspectionCommand { get; }


        /// <summary>
        ///     Gets the valve text.
        /// </summary>
        /// <value>The valve text.</value>
        public string ValveText => _displayTextService.Valve;

        /// <summary>
        ///     Gets the hoop text.
        /// </summary>
        /// <value>The hoop text.</value>
        public string HoopText => _displayTextService.Hoop;

        /// <summary>
        ///     Gets the sample point text.
        /// </summary>
        /// <value>The sample point text.</value>
        public string SamplePointText => _displayTextService.SamplePoint;

        /// <summary>
        ///     Gets the sampled leaf text.
        /// </summary>
        /// <value>The sampled leaf text.</value>
        public string SampledLeafText => _displayTextService.SampledLeaf;

        /// <summary>
        ///     Gets the plaga text.
        /// </summary>
        /// <value>The plaga text.</value>
        public string PlagaText => _displayTextService.Plaga;

        /// <summary>
        ///     Gets the quantity text.
        /// </summary>
        /// <value>The quantity text.</value>
        public string QuantityText => _displayTextService.Quantity;

        /// <summary>
        ///     Gets the sample count text.
        /// </summary>
        /// <value>The sample count text.</value>
        public string SampleCountText => _displayTextService.SampleCount;

        /// <summary>
        ///     Gets the take photo text.
        /// </summary>
        /// <value>The take photo text.</value>
        public string TakePhotoText => _displayTextService.TakePhoto;

        /// <summary>
        ///     Gets the cancel text.
        /// </summary>
        /// <value>The cancel text.</value>
        public string CancelText => _displayTextService.Cancel;

        /// <summary>
        ///     Gets the submit text.
        /// </summary>
        /// <value>The submit text.</value>
        public string SubmitText => _displayTextService.Submit;


        /// <summary>
        ///     Gets the ranch text.
        /// </summary>
        /// <value>The ranch text.</value>
        public string RanchText => _displayTextService.Ranch;

        /// <summary>
        ///     Gets the altranch text.
        /// </summary>
        /// <value>The altranch text.</value>
        public string AltRanchText => _displayTextService.AlternativeRanchIdentifier;

        /// <summary>
        ///     Gets the inspection date text.
        /// </summary>
        /// <value>The inspection date text.</value>
        public string InspectionDateText => _displayTextService.InspectionDate;


        /// <summary>
        ///     Gets the comment text.
        /// </summary>
        /// <value>The comment text.</value>
        public string CommentText => _displayTextService.Comment;

        /// <summary>
        ///     Gets the left toolbar item text.
        /// </summary>
        /// <value>The left toolbar item text.</value>
        public string LeftToolbarItemText => _displayTextService.Left;

        /// <summary>
        ///     Gets the right toolbar item text.
        /// </summary>
        /// <value>The right toolbar item text.</value>
        public string RightToolbarItemText => _displayTextService.Right;

        /// <summary>
        ///     Gets the DSA ranch text.
        /// </summary>
        /// <value>The DSA ranch text.</value>
        public string DSARanchText => _displayTextService.DsaRanch;

        /// <summary>
        ///     Gets or sets the inspection detail.
        /// </summary>
        /// <value>The inspection detail.</value>
        public InspectionEntity InspectionDetail
        {
            get => _inspectionDetail;
            set
            {
                // Replacing the whole entity raises one change notification. Bindings to its
                // members rely on the view re-reading them through this property.
                _inspectionDetail = value;
                OnPropertyChanged(nameof(this.InspectionDetail));
            }
        }

        /// <summary>
        ///     Gets or sets the selected sample leaf.
        /// </summary>
        /// <value>The selected sample leaf.</value>
        public string SelectedSampleLeaf
        {
            get => _selectedSampleLeaf;
            set
            {
                // After notifying, the value is copied into InspectionDetail.SampledLeaf, which is
                // what Submit saves. A null InspectionDetail here throws NullReferenceException.
                _selectedSampleLeaf = value;
                OnPropertyChanged(nameof(this.SelectedSampleLeaf));
                InspectionDetail.SampledLeaf = SelectedSampleLeaf;
            }
        }

        /// <summary>
        ///     Gets or sets the selected plague or disease.
        /// </summary>
        /// <value>The selected plague or disease.</value>
        public string SelectedPlagueOrDisease
        {
            get => _selectedPlagueOrDisease;
            set
            {
                // Also copied into InspectionDetail.PlagaOrDisease, the field the validation
                // checks. It is set both by the picker callback and by a successful barcode scan.
                _selectedPlagueOrDisease = value;
                OnPropertyChanged(nameof(this.SelectedPlagueOrDisease));
                InspectionDetail.PlagaOrDisease = SelectedPlagueOrDisease;
            }
        }

        /// <summary>
        /// Gets or sets the selected ranch.
        /// </summary>
        /// <value>The selected ranch.</value>
        public string SelectedRanch
        {
            get => _selectedRanch;
            set
            {
                // Copied into InspectionDetail.Ranch, which validation requires to be non-empty
                // when the inspection is a DSA ranch.
                _selectedRanch = value;
                OnPropertyChanged(nameof(this.SelectedRanch));
                InspectionDetail.Ranch = SelectedRanch;
            }
        }

        /// <summary>
        /// Gets or sets the inspection list.
        /// </summary>
        /// <value>The inspection list.</value>
        public List<InspectionEntity> InspectionList
        {
            get => _inspectionList;
            set
            {
                // The list is stored by reference, so later Add and index assignments here show up
                // in the caller's list object too.
                _inspectionList = value;
                OnPropertyChanged(nameof(this.InspectionList));
            }
        }

        /// <summary>
        /// The parameterless overload does nothing. The screen is loaded through the three-argument
        /// overload instead.
        /// </summary>
        public Task Initialize() => Task.CompletedTask;

        /// <summary>
        /// Initializes the view model with the given inspection.
        /// </summary>
        /// <param name="inspection">The inspection.</param>
        /// <param name="inspectionList">The inspection list.</param>
        /// <param name="pageTitle">The page title.</param>
        /// <returns>Task.</returns>
        public async Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList,
            string pageTitle)
        {
            // Returns without doing anything while IsBusy is set, so a call made during another
            // operation leaves the previous inspection on screen.
            if (IsBusy)
            {
                return;
            }

            try
            {
                // Busy is marked before the assignments. EndBusy in finally clears it even if a
                // property change handler throws.
                BeginBusy();
                PageTitle = pageTitle;
                InspectionDetail = inspection;
                // A null list becomes a new empty list. For example, with no list supplied,
                // Previous and Next then report no record, and Submit adds the first saved item to
                // the empty list.
                InspectionList = inspectionList ?? new List<InspectionEntity>();
            }
            catch (Exception exception)
            {
                // Errors are logged and then shown as a user-friendly error toast instead of being
                // rethrown to the caller.
                _loggingService.Error(exception);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(exception),
                    ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// Save flow: validate, persist, sync the in-memory list, confirm, then open the inspection
        /// popup with the updated list. Returning early on invalid input still reaches the finally
        /// block, so busy is cleared.
        /// </summary>
        private async Task SubmitCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                // IsInspectionInValid has already shown the toast for the first failing field, so
                // this branch only stops the save.
                if (IsInspectionInValid())
                {
                    return;
                }

                // Persisted before the list is touched. If the service throws, the list stays
                // unchanged and the catch shows the error.
                await _inspectionService.InsertOrUpdateInspection(InspectionDetail);
                // Matches on InspectionId, not on object identity. With ids [5, 7] and a saved id
                // of 7, index is 1 and that slot is replaced. An id of 9 gives -1 and the
                // inspection is appended.
                var index = InspectionList.FindIndex(x => x.InspectionId == InspectionDetail?.InspectionId);
                if (index < 0)
                {
                    InspectionList.Add(InspectionDetail);
                }
                else
                {
                    InspectionList[index] = InspectionDetail;
                }

                // The success toast appears before the popup is pushed, so it shows even if
                // resolving or pushing the popup later fails.
                _dialogService.ShowMessage(PageTitle, _displayTextService.SavedSuccessfully, ToastNotificationType.Success);
                var inspectionPopupView = _unityContainer.Resolve<IInspectionPopupView>();
                // The resolved view is cast to PopupPage for the popup stack. It is pushed first
                // and initialized afterwards, once it is on screen.
                await PopupNavigation.PushAsync(inspectionPopupView as PopupPage);
                // The popup receives the same list instance, including the item that was just
                // added or replaced.
                await inspectionPopupView.Initialize(InspectionDetail, InspectionList);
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

        /// <summary>
        /// Returns true at the first failing rule, after showing one error toast for that rule, so
        /// the user sees only one message at a time. The checks run in a fixed order: DSA ranch,
        /// alternate ranch, valve presence, valve length, valve characters, sample point, plague,
        /// quantity, date. InspectionDetail must be non-null.
        /// </summary>
        private bool IsInspectionInValid()
        {
            // The ranch name is required only when the inspection is flagged as a DSA ranch.
            // Otherwise an empty Ranch passes this check.
            if (InspectionDetail.IsDSARanch)
            {
                if (string.IsNullOrEmpty(InspectionDetail.Ranch))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterDsaRanchName,
                        ToastNotificationType.Error);
                    return true;
                }
            }

            // Likewise, AltRanch is required only when IsAlternateRanch is set.
            if (InspectionDetail.IsAlternateRanch)
            {
                if (string.IsNullOrEmpty(InspectionDetail.AltRanch))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EnterAlternativeRanchIdentifier,
                        ToastNotificationType.Error);
                    return true;
                }
            }

            // The null or empty check runs first, so the later length and regex checks always get
            // a non-null valve.
            if (string.IsNullOrEmpty(InspectionDetail.Valve))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterValve, ToastNotificationType.Error);
                return true;
            }

            // The length is measured after trimming: " A1 " counts as 2 and passes, while "A" or
            // "A12" fails with the invalid valve message.
            if (InspectionDetail.Valve?.Trim().Length != 2)
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidValve, ToastNotificationType.Error);
                return true;
            }

            // The regex runs on the untrimmed value and allows only ASCII letters, digits and
            // spaces. "A1" and " A1 " match, while "A-1" fails with the invalid character message.
            if (!new Regex("^[a-zA-Z0-9 ]*$").IsMatch(InspectionDetail.Valve))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidCharacterValve,
                    ToastNotificationType.Error);
                return true;
            }

            if (string.IsNullOrEmpty(InspectionDetail.SamplePoint))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterSamplePoint,
                    ToastNotificationType.Error);
                return true;
            }

            if (string.IsNullOrEmpty(InspectionDetail.PlagaOrDisease))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterPlaga, ToastNotificationType.Error);
                return true;
            }

            if (string.IsNullOrEmpty(InspectionDetail.Quantity))
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterQuantity, ToastNotificationType.Error);
                return true;
            }

            // The date is nullable, and only a missing value is rejected. Any date that is present
            // passes.
            if (!InspectionDetail.InspectionDate.HasValue)
            {
                _dialogService.ShowMessage(PageTitle, _displayTextService.EnterInspectionDate,
                    ToastNotificationType.Error);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Leaves without saving. The list view is resolved before going back, and its Initialize
        /// runs after navigation so the list is reloaded when shown again.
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
                var listInspectionView = _unityContainer.Resolve<IListInspectionView>();
                // GoBack is given false, and the same flag is passed to NavigateFromRootPage in
                // the picker handlers.
                await _navigationService.GoBack(false);
                await listInspectionView.Initialize();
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

        /// <summary>
        /// Moves InspectionDetail one step toward the start of InspectionList. For example, with
        /// [A, B, C] and B shown, A becomes current. With A shown, index 0 gives the no record
        /// toast.
        /// </summary>
        private async Task PreviousInspectionCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                // A null or empty list gives the no record toast. The null-conditional makes a
                // null list compare as not greater than zero.
                if (InspectionList?.Count > 0)
                {
                    // If the current inspection is not found in the list, it is appended first. A
                    // new unsaved inspection D then sits last in [A, B, C, D], so Previous moves
                    // to C.
                    if (InspectionList.All(x => x != InspectionDetail))
                    {
                        InspectionList.Add(InspectionDetail);
                    }

                    // IndexOf uses equality, while the check above uses the != operator. After the
                    // append above, the current item is found at a valid index.
                    var index = InspectionList.IndexOf(InspectionDetail);
                    if (index >= 1)
                    {
                        InspectionDetail = InspectionList.ElementAt(index - 1);
                    }
                    else
                    {
                        _dialogService.ShowMessage(PageTitle, _displayTextService.NoRecordFound,
                            ToastNotificationType.Info);
                    }
                }
                else
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.NoRecordFound,
                        ToastNotificationType.Info);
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

        /// <summary>
        /// The mirror of Previous: it moves one step toward the end. With [A, B, C] and B shown, C
        /// becomes current. With C shown, the no record toast appears.
        /// </summary>
        private async Task NextInspectionCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                if (InspectionList?.Count > 0)
                {
                    // Appending an unlisted current inspection makes it the last item, so Next
                    // from a new inspection always reports no record.
                    if (InspectionList.All(x => x != InspectionDetail))
                    {
                        InspectionList.Add(InspectionDetail);
                    }

                    var index = InspectionList.IndexOf(InspectionDetail);
                    // For index 2 in a 3-item list, 2 < 2 is false, so the last item gives the
                    // toast instead of reading past the end.
                    if (index < InspectionList?.Count - 1)
                    {
                        // Assigning InspectionDetail raises its change notification. The Selected
                        // fields are not updated from the new entity.
                        InspectionDetail = InspectionList?.ElementAt(index + 1);
                    }
                    else
                    {
                        _dialogService.ShowMessage(PageTitle, _displayTextService.NoRecordFound,
                            ToastNotificationType.Info);
                    }
                }
                else
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.NoRecordFound,
                        ToastNotificationType.Info);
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

        /// <summary>
        /// Opens the ranch picker and hands it the ranch update command. The picker later runs that
        /// command with the chosen ranch string.
        /// </summary>
        private async Task SelectRanchCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            // Locked inspections ignore the tap. A null InspectionDetail makes the comparison
            // false, so it does not block here.
            if (InspectionDetail?.IsEditable == false)
            {
                return;
            }

            try
            {
                BeginBusy();
                var ranchView = _unityContainer.Resolve<IRanchView>();
                // The view is pushed before Initialize, so the picker is already on the navigation
                // stack when it receives the callback command.
                await _navigationService.NavigateFromRootPage(ranchView, false);
                await ranchView.Initialize(_updateSelectedRanchCommand);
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

        /// <summary>
        /// Same pattern as the ranch picker, for the sample leaf. The callback writes into
        /// SelectedSampleLeaf and so into InspectionDetail.SampledLeaf.
        /// </summary>
        private async Task SelectSampleLeafCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            if (InspectionDetail?.IsEditable == false)
            {
                return;
            }

            try
            {
                BeginBusy();
                var sampleLeafView = _unityContainer.Resolve<ISampleLeafView>();
                await _navigationService.NavigateFromRootPage(sampleLeafView, false);
                await sampleLeafView.Initialize(_updateSelectedSampleLeafCommand);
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

        /// <summary>
        /// Same pattern again, for plague or disease. Scanning a barcode is another way to set the
        /// same value.
        /// </summary>
        private async Task SelectPlagueOrDiseaseCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            if (InspectionDetail?.IsEditable == false)
            {
                return;
            }

            try
            {
                BeginBusy();
                var plagueOrDiseaseView = _unityContainer.Resolve<IPlagueOrDiseaseView>();
                await _navigationService.NavigateFromRootPage(plagueOrDiseaseView, false);
                await plagueOrDiseaseView.Initialize(_updateSelectedPlagueOrDiseaseCommand);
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

        /// <summary>
        /// Captures a small photo into the "Inspection" directory, named from the application
        /// context's current date and time plus ".jpg". A permission or support failure from
        /// CheckPermission is thrown as CustomException and shown by the catch below.
        /// </summary>
        private async Task TakePhotoCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                BeginBusy();
                await CheckPermission();
                var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "Inspection",
                    Name = $"{_applicationContextService.CurrentDateTime}.jpg",
                    PhotoSize = PhotoSize.Small
                });
                // A null result, for example when the camera is dismissed, ends the command
                // quietly with no toast.
                if (photo == null)
                {
                    return;
                }

                // The device service turns the media file into the value stored in Photo. A new
                // capture replaces any earlier photo.
                var file = _deviceInfoService.GetFileStream(photo);
                // If either the stream or the inspection is null, the photo is dropped and no
                // message is shown.
                if (file != null && InspectionDetail != null)
                {
                    InspectionDetail.Photo = file;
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

        /// <summary>
        /// Scans a barcode and maps it to a plague or disease name through general data. Invalid
        /// scans show the invalid barcode toast, while a cancelled scan ends silently.
        /// </summary>
        private async Task ScanBarcodeCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                // The scan runs before BeginBusy, so the busy flag is not set while the scanner is
                // open. The finally block still calls EndBusy on every exit.
                var result = await BarcodeHelper.Scan();
                if (result == null)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidBarcodeMessage,
                        ToastNotificationType.Error);
                    return;
                }

                if (!result.Success)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidBarcodeMessage,
                        ToastNotificationType.Error);
                    return;
                }

                // A blank code, or the literal "Scanning Canceled!" in any case, is treated as a
                // user cancel and returns without a toast.
                if (string.IsNullOrWhiteSpace(result.Code) ||
                    result.Code.Equals("Scanning Canceled!", StringComparison.CurrentCultureIgnoreCase))
                {
                    return;
                }

                // Everything from the first dot onward is removed, so "12345.67" becomes "12345".
                // A code with no dot is used as is, and ".5" becomes empty and leads to the
                // invalid barcode toast below.
                var barcode = result.Code.Contains(".")
                    ? result.Code.Substring(0, result.Code.IndexOf(".", StringComparison.Ordinal))
                    : result.Code;
                BeginBusy();
                if (!string.IsNullOrWhiteSpace(barcode))
                {
                    // The lookup is synchronous. A blank result means the barcode is not known.
                    var plagueOrDisease = _generalDataService.GetPlagueOrDiseaseByBarcode(barcode);

                    if (!string.IsNullOrWhiteSpace(plagueOrDisease))
                    {
                        // Setting the selected value also writes InspectionDetail.PlagaOrDisease,
                        // just as the picker callback does.
                        SelectedPlagueOrDisease = plagueOrDisease;
                    }
                    else
                    {
                        _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidBarcodeMessage,
                            ToastNotificationType.Error);
                    }
                }
                else
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidBarcodeMessage,
                        ToastNotificationType.Error);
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

        /// <summary>
        /// Callback run by the ranch picker. It has no IsBusy check, so it applies the value even
        /// while another handler has busy set.
        /// </summary>
        private async Task UpdateSelectedRanchCommandHandler(object arg)
        {
            try
            {
                BeginBusy();
                // Only a non-blank string is accepted. Null, a non-string argument or whitespace
                // leaves the current ranch unchanged.
                if (arg is string ranch && !string.IsNullOrWhiteSpace(ranch))
                {
                    SelectedRanch = ranch;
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

        /// <summary>
        /// Callback run by the plague or disease picker. It follows the same rules as the ranch
        /// callback: no busy check, and only non-blank strings are applied.
        /// </summary>
        private async Task UpdateSelectedPlagueOrDiseaseCommandHandler(object arg)
        {
            try
            {
                BeginBusy();
                if (arg is string plagueOrDisease && !string.IsNullOrWhiteSpace(plagueOrDisease))
                {
                    SelectedPlagueOrDisease = plagueOrDisease;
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

        /// <summary>
        /// Callback run by the sample leaf picker. Blank or non-string arguments are ignored and
        /// leave SelectedSampleLeaf unchanged.
        /// </summary>
        private async Task UpdateSelectedSampleLeafCommandHandler(object arg)
        {
            try
            {
                BeginBusy();
                if (arg is string sampleLeaf && !string.IsNullOrWhiteSpace(sampleLeaf))
                {
                    SelectedSampleLeaf = sampleLeaf;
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

        /// <summary>
        /// Makes sure camera and storage permissions are granted and the device can take photos.
        /// Any failure throws CustomException with a localized message, so TakePhotoCommandHandler
        /// stops before opening the camera.
        /// </summary>
        private async Task CheckPermission()
        {
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            // Both permissions are requested together if either is missing, even when one is
            // already granted.
            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera,
                    Permission.Storage);
                // Only permissions that appear in the result dictionary are updated. A missing key
                // keeps the status that was checked before the request.
                if (results.ContainsKey(Permission.Camera))
                {
                    cameraStatus = results[Permission.Camera];
                }

                if (results.ContainsKey(Permission.Storage))
                {
                    storageStatus = results[Permission.Storage];
                }
            }

            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                // The settings page is opened on the main thread so the user can grant the
                // permission by hand. The exception is thrown right away, without waiting for the
                // user to return.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { CrossPermissions.Current.OpenAppSettings(); });
                throw new CustomException(_displayTextService.CameraPermission);
            }

            // The media plugin is initialized after permissions are settled, and the availability
            // flags are read only after this await.
            await CrossMedia.Current.Initialize();
            // The check fails if there is no camera or if taking photos is not supported, and
            // either case gives the photo-not-supported message.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                throw new CustomException(_displayTextService.PhotoNotSupported);
            }
        }
    }
}
