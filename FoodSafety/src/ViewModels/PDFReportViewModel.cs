/*
 * Collects the settings for a PDF report request (an optional date range, an optional ranch text,
 * a mandatory primary email and any number of extra emails), checks them and saves them as one
 * PDFReportEntity through the general data service. Initialize resets the form. The four commands
 * share the IsBusy flag from BaseViewModel: each handler returns at once if another is running,
 * sets busy, and clears it in a finally block. GenerateReportCommandHandler reads all the bound
 * state, joins the addresses into one semicolon-separated string, inserts the record and navigates
 * back. Every failure is logged and shown as an error toast rather than rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Plugin.Toasts;
using Unity;
using Unity.Resolution;

namespace FoodSafety.ViewModels
{
    public class PDFReportViewModel : BaseViewModel, IPDFReportViewModel
    {
        #region Public Properties

        /// <summary>
        /// The setter is empty, so any assignment from a binding is discarded and the title always
        /// comes from the display text service.
        /// </summary>
        public override string PageTitle
        {
            get => _displayTextService.PDFReport;
            set { }
        }

        public AsyncRelayCommand SelectRanchCommand { get; }

        public AsyncRelayCommand GenerateReportCommand { get; }

        public AsyncRelayCommand AddEmailCommand { get; }

        public AsyncRelayCommand DeleteEmailCommand { get; }

        /// <summary>
        /// Puts the form back to its defaults: an empty extra-email list, both dates set to the
        /// current date with the time cut off, no ranch, the date filter off and the logged-in
        /// user's email (null when no user is logged in).
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                BeginBusy();
                AdditionalEmails = new ObservableCollection<EmailEntity>();
                FromDate = ToDate = _applicationContextService.CurrentDateTime.Date;
                SelectedRanches = string.Empty;
                Email = _applicationContextService.LoggedInUser?.EmailId;
                IsDateVisible = false;
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        #region Description

        public string EmailText => _displayTextService.Email;

        public string AddEmailText => _displayTextService.AddEmail;

        /// <summary>
        /// IsGenerateButtonEnabled is computed from Email, so the setter raises a change for it
        /// too; otherwise the button state would not follow typing.
        /// </summary>
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(IsGenerateButtonEnabled));
                OnPropertyChanged(nameof(Email));
            }
        }

        public string FromDateText => _displayTextService.FromDate;

        public string ToDateText => _displayTextService.ToDate;

        public string GenerateReportText => _displayTextService.GenerateReport;

        public DateTime FromDate
        {
            get => _fromDate;
            set
            {
                _fromDate = value;
                OnPropertyChanged(nameof(FromDate));
            }
        }

        public DateTime ToDate
        {
            get => _toDate;
            set
            {
                _toDate = value;
                OnPropertyChanged(nameof(ToDate));
            }
        }

        public string RanchText => _displayTextService.Ranch;

        /// <summary>
        /// RanchLabelText depends on this value, so both notifications are raised.
        /// </summary>
        public string SelectedRanches
        {
            get => _selectedRanch;
            set
            {
                _selectedRanch = value;
                OnPropertyChanged(nameof(SelectedRanches));
                OnPropertyChanged(nameof(RanchLabelText));
            }
        }

        public string DateText => _displayTextService.FilterByDate;

        public bool IsDateVisible
        {
            get => _isDateVisible;
            set
            {
                _isDateVisible = value;
                OnPropertyChanged(nameof(IsDateVisible));
            }
        }

        /// <summary>
        /// Whitespace-only text counts as empty, matching the mandatory-email check in
        /// GenerateReportCommandHandler.
        /// </summary>
        public bool IsGenerateButtonEnabled => !string.IsNullOrWhiteSpace(Email);

        public string SelectRanchText => _displayTextService.SelectRanch;

        /// <summary>
        /// Shows the chosen ranch text, or the "select ranch" prompt while none is set.
        /// </summary>
        public string RanchLabelText => !string.IsNullOrWhiteSpace(SelectedRanches)
                                            ? SelectedRanches
                                            : SelectRanchText;

        public ObservableCollection<EmailEntity> AdditionalEmails
        {
            get => _additionalEmails;
            set
            {
                _additionalEmails = value;
                OnPropertyChanged(nameof(AdditionalEmails));
            }
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the ranch picker from the root page and initializes the view only after it has
        /// been navigated to.
        /// </summary>
        async Task SelectPDFRanchCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }
            try
            {
                BeginBusy();

                var view = _unityContainer.Resolve<IPDFRanchView>();
                await _navigationService.NavigateFromRootPage(view, false);
                await view.Initialize();
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// Validates in a fixed order and stops at the first failure with an error toast: date
        /// range, primary email present, primary email format, then each extra email, then total
        /// length. An early return still passes through finally, so busy is cleared.
        /// </summary>
        async Task GenerateReportCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }
            try
            {
                BeginBusy();
                // The range is only checked when the date filter is on; with it off the dates are
                // not sent at all.
                if (IsDateVisible && FromDate > ToDate)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.InvalidDate, ToastNotificationType.Error);
                    return;
                }
                if (string.IsNullOrWhiteSpace(Email))
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EmailIsMandatory, ToastNotificationType.Error);
                    return;
                }
                else
                {
                    // Case-insensitive email pattern anchored at both ends with \A and \Z, so the
                    // whole string must be one address with no surrounding text.
                    if (!Regex.IsMatch(Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
                    {
                        _dialogService.ShowMessage(PageTitle, _displayTextService.EmailIsInvalid, ToastNotificationType.Error);
                        return;
                    }
                }

                var emails = new StringBuilder(Email);

                foreach (var item in AdditionalEmails)
                {
                    if (!string.IsNullOrWhiteSpace(item.Email))
                    {
                        if (!Regex.IsMatch(item.Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
                        {
                            _dialogService.ShowMessage(PageTitle, _displayTextService.EmailIsInvalid, ToastNotificationType.Error);
                            return;
                        }
                        emails.Append(";"+item.Email);
                    }
                }

                // The check uses >=, so the joined string may be at most 1999 characters. It runs
                // after all format checks, so a bad address is reported before the length.
                if (emails.Length >= DbColumnLengthOfEmailField)
                {
                    _dialogService.ShowMessage(PageTitle, _displayTextService.EmailsCountOverflow, ToastNotificationType.Error);
                    return;
                }

                // With the date filter off both dates are stored as null, and a blank ranch is
                // stored as null rather than an empty string.
                await _generalDataService.InsertPdfReport(new PDFReportEntity
                {
                    ToDate = IsDateVisible ? ToDate : (DateTime?)null,
                    FromDate = IsDateVisible ? FromDate : (DateTime?)null,
                    Email = emails.ToString(),
                    Ranch = string.IsNullOrWhiteSpace(SelectedRanches) ? null : SelectedRanches
                });

                _dialogService.ShowMessage(PageTitle, _displayTextService.ReportSaved, ToastNotificationType.Success);

                await _navigationService.GoBack(false);
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// Adds an empty row for the user to fill in; it stays harmless because blank rows are
        /// skipped when the report is generated.
        /// </summary>
        async Task AddEmailCommandHandler()
        {
            if (IsBusy)
            {
                return;
            }
            try
            {
                BeginBusy();
                AdditionalEmails.Add(new EmailEntity(_displayTextService) { Email = string.Empty });
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }

        /// <summary>
        /// Only an EmailEntity argument removes a row; any other argument, including null, does
        /// nothing. The null-conditional call covers a list that is still null before Initialize
        /// has run.
        /// </summary>
        async Task DeleteEmailCommandHandler(object arg)
        {
            if (IsBusy)
            {
                return;
            }
            try
            {
                BeginBusy();
                if (arg is EmailEntity email)
                {
                    AdditionalEmails?.Remove(email);
                }
            }
            catch (Exception e)
            {
                _loggingService.Error(e);
                _dialogService.ShowMessage(PageTitle, Helpers.GenerateUserFriendlyErrorMessage(e), ToastNotificationType.Error);
            }
            finally
            {
                EndBusy();
            }
        }
        #endregion

        #region Constructors and Destructor

        public PDFReportViewModel(IDialogService dialogService, IDisplayTextService displayTextService, IApplicationContextService applicationContextService, ILoggingService loggingService, INavigationService navigationService, IUnityContainer unityContainer, IGeneralDataService generalDataService) : base(dialogService, displayTextService, applicationContextService)
        {
            _displayTextService = displayTextService;
            _navigationService = navigationService;
            _unityContainer = unityContainer;
            _generalDataService = generalDataService;
            _applicationContextService = applicationContextService;
            _dialogService = dialogService;
            _loggingService = loggingService;
            SelectRanchCommand = new AsyncRelayCommand(SelectPDFRanchCommandHandler);
            GenerateReportCommand = new AsyncRelayCommand(GenerateReportCommandHandler);
            AddEmailCommand = new AsyncRelayCommand(AddEmailCommandHandler);
            DeleteEmailCommand = new AsyncRelayCommand(DeleteEmailCommandHandler);
        }

        #endregion

        #region Private Member Variable
        
        private ObservableCollection<EmailEntity> _additionalEmails;
        private string _email;
        private DateTime _fromDate;

        private bool _isDateVisible;
        private string _selectedRanch;
        private DateTime _toDate;

        private readonly IApplicationContextService _applicationContextService;
        private readonly IDialogService _dialogService;
        private readonly IDisplayTextService _displayTextService;
        private readonly IGeneralDataService _generalDataService;
        private readonly ILoggingService _loggingService;
        private readonly INavigationService _navigationService;
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Limit on the length of the joined address string, enforced in
        /// GenerateReportCommandHandler.
        /// </summary>
        private const int DbColumnLengthOfEmailField = 2000;
        #endregion
    }
}
