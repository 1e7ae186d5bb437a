/*
 * Sends an assignTask command with the caller's changes object and the session's employee. The
 * caller's callback runs only on a pass; a fail or lost connection publishes a message instead.
 */
using System;
using System.Threading.Tasks;
using FoodSafety.Core.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Services;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.CrossCore;

namespace FoodSafety.Core.Entities
{
	public class TaskAssignEntity : BaseConnectionEntity
	{
		private IMvxMessenger messenger;
		public IMvxMessenger Messenger {
			get {
				// Resolved from the Mvx container on first access and cached, so callers never
				// pass a messenger in.
				messenger = messenger ?? Mvx.Resolve<IMvxMessenger> ();
				return messenger;
			}
		}

		private Action SuccessCallbackAction { get; set; }

		public async Task AssignTask(JObject changes, Action successCallbackAction)
		{
			// Stored before sending so the pass handler can invoke it; a null callback would throw
			// there.
			SuccessCallbackAction = successCallbackAction;

			SessionController SC = SessionController.Instance;

			JObject request = new JObject ();
			request.Add ("command", "assignTask");
			request.Add ("changes", changes);
			request.Add ("employee", SC.Employee);
			await SendRequest (request);
		}

		protected override void HandlePassResponse(JObject response, string message)
		{		
			SuccessCallbackAction ();
		}

		protected override void HandleFailResponse(JObject response, string message)
		{	
			Messenger.Publish(new ErrorAssigningTaskMessage(this));
		}

		protected override void HandleNoDataConnection(string message)
		{
			Messenger.Publish(new ConnectionErrorMessage(this));
		}

	}
}
