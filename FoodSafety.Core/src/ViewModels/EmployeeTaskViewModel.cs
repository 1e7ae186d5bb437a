/*
 * Drives one employee task screen. Init looks up the task by category and task number, builds the
 * title and wraps each field for binding. A single Done command moves the task through its
 * lifecycle: it starts the task (after a matching QR scan when the task has a target barcode),
 * then checks the field requirements and connectivity before completing it, and finally closes the
 * screen. The comment and value-entry commands open capture dialogs only once the task is started.
 * Failures are reported by publishing messenger messages, and the button caption is recomputed
 * after each step.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using FoodSafety.Core.Utilities;
using FoodSafety.Core.ViewModels.Helpers;
using ZXing.Mobile;

namespace FoodSafety.Core.ViewModels
{
    public class EmployeeTaskViewModel : BaseViewModel
    {
        /// <summary>
        /// Stays one list instance that the Fields setter clears and refills, so WrappedTaskFields
        /// always returns the same object.
        /// </summary>
        private readonly List<WrappedEmployeeTaskField> wrappedTaskFields = new List<WrappedEmployeeTaskField>();
        private List<TaskField> fields;
        private IMvxMessenger messenger;
        
        public Task Task { get; set; }
        private string CategoryCode { get; set; }

        public List<TaskField> Fields
        {
            get { return fields; }
            // Rebuilds the wrappers from the new list and passes the current Task to each, so Task
            // must be set before Fields; a null value fails in the loop.
            set
            {
                fields = value;
                wrappedTaskFields.Clear();
                foreach (var field in fields)
                {
                    wrappedTaskFields.Add(new WrappedEmployeeTaskField(field, Task, this));
                }
                RaisePropertyChanged(() => Fields);
                RaisePropertyChanged(() => WrappedTaskFields);
            }
        }

        public List<WrappedEmployeeTaskField> WrappedTaskFields
        {
            get { return wrappedTaskFields; }
        }

        /// <summary>
        /// Resolved from the container on first read, then cached in the field.
        /// </summary>
        public IMvxMessenger Messenger { get { return messenger = messenger ?? Mvx.Resolve<IMvxMessenger>(); } }

        private IConnectionStatusService ConnectionStatusService { get { return connectionStatusService = connectionStatusService ?? Mvx.Resolve<IConnectionStatusService>(); } }

        public ICommand CommentCommand
        {
            get { return commentCommand = commentCommand ?? new MvxCommand<TaskField>(DoCommentCommand); }
        }
        public ICommand TaskPopupCommand
        {
            get { return taskPopupCommand = taskPopupCommand ?? new MvxCommand<TaskField>(DoTaskPopupCommand); }
        }
        public ICommand DoneCommand
        {
            // The async work runs inside the command's action, so Execute returns before
            // DoDoneCommand finishes and updates the caption.
            get { return doneCommand = doneCommand ?? new MvxCommand(async () => await DoDoneCommand()); }
        }
        public ICommand ScanCheckCommand
        {
            get { return scanCheckCommand = scanCheckCommand ?? new MvxCommand<TaskField>(DoScanCheckCommand); }
        }

        /// <summary>
        /// Set after every completion attempt on a started, unfinished task, whether it passed,
        /// failed the requirements or was offline.
        /// </summary>
        public bool CompleteAttempted { get; set; }

        private IConnectionStatusService connectionStatusService;
        private MvxCommand<TaskField> commentCommand;
        private MvxCommand<TaskField> taskPopupCommand;
        private MvxCommand doneCommand;
        private MvxCommand<TaskField> scanCheckCommand;
        private string doneButtonText;
        private string title;

        public string DoneButtonText
        {
            get { return doneButtonText; }
            set
            {
                doneButtonText = value;
                RaisePropertyChanged(() => DoneButtonText);
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// If no task is found, the screen closes at once and no title, fields or caption are set.
        /// </summary>
        public void Init(string categoryCode, string taskNumber)
        {
            Task = TasksController.Instance.FindUserCategory(categoryCode).FindTask(taskNumber);
            CategoryCode = categoryCode;

            if (Task == null)
            {
                Close(this);
                return;
            }

            // Example: description "Clean fridge" with target "Kitchen" gives "Clean fridge -
            // Kitchen", and a scheduled time adds a third part formatted by
            // TimeUtilities.ParseTime.
            Title = Task.Description;
            if (!string.IsNullOrWhiteSpace(Task.Target))
                Title += " - " + Task.Target;
            if (!string.IsNullOrWhiteSpace(Task.ScheduledCreateTime))
                Title += " - " + TimeUtilities.ParseTime(Task.ScheduledCreateTime);

            Fields = Task.Fields;
            // Each field's background is reset to transparent every time Init runs.
            foreach (var field in Fields)
            {
                field.BackgroundColor = MvxColors.Transparent;
            }
            SetButtonTextBasedOnTaskStatus();
        }

        public void DoCommentCommand(TaskField taskField)
        {
            // Comments can't be captured before the task is started; the tap is ignored.
            if (Task.Started)
            {
                var captureComment = Mvx.Resolve<ICaptureComment>();
                captureComment.RequireCaptureField(taskField, true);
            }
        }

        public void DoTaskPopupCommand(TaskField taskField)
        {
            if (Task.Started)
            {
                var captureTaskValue = Mvx.Resolve<ICaptureTaskValue>();
                captureTaskValue.RequireCaptureField(taskField, true);
            }
        }

        public void DoScanCheckCommand(TaskField taskField)
        {
        }

        private async System.Threading.Tasks.Task DoDoneCommand()
        {
            // Completed is checked only inside the started branch, so an unstarted task always
            // goes to the start path.
            if (Task.Started)
            {
                if (Task.Completed)
                {
                    // Returns before the caption update because the screen is closing.
                    Close(this);
                    return;
                }
                else
                {
                    if (Task.PassesRequirements())
                    {
                        if (ConnectionStatusService.IsOnline())
                        {
                            // The task is marked complete before the critical check. A critical
                            // task is therefore already complete when the signature screen opens,
                            // and this screen stays open.
                            Task.Complete();

                            if (Task.Critical)
                            {
                                ShowViewModel<SignatureViewModel>(new
                                    {
                                        categoryCode = CategoryCode,
                                        taskNumber = Task.TaskNumber,
                                        signatureType = "employeeSignOff"
                                    });
                            }
                            else
                            {
                                // A non-critical task sends its changes. The callback refreshes
                                // the task's background color binding and closes the screen.
                                await Task.SendChanges(() => {
                                    Task.RaisePropertyChanged(() => Task.BackgroundColor);
                                    Close(this);
                                });
                            }
                        }
                        else
                        {
                            Messenger.Publish(new ConnectionErrorMessage(this));
                        }
                    }
                    else
                    {
                        Messenger.Publish(new FieldsFailRequirementsMessage(this));
                    }
                    CompleteAttempted = true;
                }
            }
            else
            {
                // A task without a target barcode starts directly; otherwise starting requires a
                // matching scan.
                if (string.IsNullOrEmpty(Task.TargetBarcode))
                {
                    Task.Start();
                }
                else
                {
                    await ScanBarcode();
                }

                // Refreshes every bound property whether or not the start succeeded.
                RaiseAllPropertiesChanged();
            }

            SetButtonTextBasedOnTaskStatus();
        }

        private async System.Threading.Tasks.Task ScanBarcode()
        {
            var options = new MobileBarcodeScanningOptions
                {
                    AutoRotate = true,
                    TryHarder = true,
                    PossibleFormats = new List<ZXing.BarcodeFormat>() { ZXing.BarcodeFormat.QR_CODE }
                };

            var scanner = new MobileBarcodeScanner();
            var result = await scanner.Scan(options);

            // A cancelled scan yields null and counts as a bad scan. Both sides are trimmed, so
            // surrounding whitespace doesn't cause a mismatch.
            if (result != null && result.Text.Trim() == Task.TargetBarcode.Trim())
            {
                Task.Start();
            }
            else
            {
                Messenger.Publish(new BadBarcodeScanMessage(this));
            }
        }

        private void SetButtonTextBasedOnTaskStatus()
        {
            // Completed wins over Started when both are true.
            if (Task.Completed)
            {
                DoneButtonText = "Done";
            }
            else if (Task.Started)
            {
                DoneButtonText = "Complete";
            }
            else
            {
                DoneButtonText = "Start";
            }
        }
    }
}
