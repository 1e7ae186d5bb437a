/*
 * Drives a signature pad screen for a task. Init finds the category in the user categories for
 * employeeSignOff or in all categories otherwise, then finds the task. It closes at once when
 * required lookups fail, and for invalidateTask it also starts comment capture and shows the
 * target selector. Cancel, clear and done reach the view as messenger messages. Done requests the
 * encoded signature only when the connection status service reports online.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Models;
using FoodSafety.Core.Services;

namespace FoodSafety.Core.ViewModels
{
	public class SignatureViewModel : BaseViewModel
	{

        IMvxMessenger messenger;
        public IMvxMessenger Messenger
        {
            get
            {
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

		IConnectionStatusService connectionStatusService;
		IConnectionStatusService ConnectionStatusService {
			get {
				connectionStatusService = connectionStatusService ?? Mvx.Resolve<IConnectionStatusService>();
				return connectionStatusService;
			}
		}

		IMvxCommand cancelCommand;
		public IMvxCommand CancelCommand {
			get {
				cancelCommand = cancelCommand ?? new MvxCommand (DoCancelCommand);
				return cancelCommand;
			}
		}
		IMvxCommand clearCommand;
		public IMvxCommand ClearCommand {
			get {
				clearCommand = clearCommand ?? new MvxCommand (DoClearCommand);
				return clearCommand;
			}
		}
		IMvxCommand doneCommand;
		public IMvxCommand DoneCommand {
			get {
				doneCommand = doneCommand ?? new MvxCommand (DoDoneCommand);
				return doneCommand;
			}
		}

		public Category Category{ get; set; }
		public Task Task{ get; set; }
		public string SignatureType{ get; set; }
		public void Init(string categoryCode, string taskNumber, string signatureType)
		{
            if (signatureType == "employeeSignOff")
                Category = TasksController.Instance.FindUserCategory(categoryCode);
            else
                Category = TasksController.Instance.FindAllCategory(categoryCode);
            // The null-conditional leaves Task null instead of throwing when the category was not
            // found.
            Task = Category?.FindTask(taskNumber);
			SignatureType = signatureType;

			// && binds tighter than ||, so the screen closes when Category or SignatureType is
			// null, or when the task is missing for invalidateTask; for example, a found category
			// with a null task and type "employeeSignOff" carries on.
			if ((Category == null|| Task == null && SignatureType == "invalidateTask") || SignatureType == null)
			{
				
				Close (this);
				return;
			}

			// Comment capture is requested first, then the target selector is shown for the same
			// task.
			if (signatureType == "invalidateTask")
			{
				ICaptureComment comment = Mvx.Resolve<ICaptureComment>();
				comment.RequireCaptureTask (Task);

                IInvalidateTargetSelector invalidate = Mvx.Resolve<IInvalidateTargetSelector>();
                invalidate.Show(Task);

            }


		}

		void DoCancelCommand()
		{
			// Cancel sends the same clear message as the Clear button before closing.
			DoClearCommand ();
			Close (this);
		}
		void DoClearCommand()
		{
			Messenger.Publish (new ClearSignatureMessage (this));
		}

		void DoDoneCommand()
		{
			if (ConnectionStatusService.IsOnline()) 
			{			
				// The view sends a signed pad once and closes the screen; a blank pad leaves it open.
				Messenger.Publish (new SendEncodedSignatureMessage (this));
			} else {
				// Offline, no signature request is sent and the screen stays open.
				Messenger.Publish (new ConnectionErrorMessage (this));
			}

		}
	}
}
