/*
 * Submits a manager's signature for a category to the server and reports the result over the
 * messenger. SendCategorySignature stores the category and messenger, builds a
 * submitCategorySignature request and awaits SendRequest. The response handlers read those stored
 * fields, so SendCategorySignature must run first. On a pass, the category with the same code in
 * TasksController is marked as manager-signed.
 */
using System;
using System.Threading.Tasks;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FoodSafety.Core.Models;
using FoodSafety.Core.Utilities;
using Cirrious.MvvmCross.Plugins.Messenger;
using Task = System.Threading.Tasks.Task;

namespace FoodSafety.Core.Entities
{
	public class CategorySignatureEntity : BaseConnectionEntity
	{
		private Category Category { get; set; }
		private IMvxMessenger Messenger { get; set; }

		public async Task SendCategorySignature(Category category, string signature, string date, IMvxMessenger messenger)
		{
			Category = category;
			Messenger = messenger;

			JArray image = StringUtilities.GenerateImageJArray (signature);

			JArray tasksArray = new JArray ();

			// Each task is sent as an object with only its number and company. When multiple
			// manager sign-off is on, tasks already signed are skipped, so if every task is signed
			// the tasks array is empty but the request is still sent.
			foreach (Models.Task task in Category.Tasks) {
				//don't send task if manager  signed it already
				if (SessionController.Instance.SupportsMultipleManagerSignOff && task.ManagerSigned) {
					continue;
				}
				JObject t = new JObject ();
				try {
					t.Add ("taskNumber", task.TaskNumber);
					t.Add ("company", task.Company);
				} catch (JsonException e) {
					Cirrious.CrossCore.Mvx.Trace (e.StackTrace);
				}
				tasksArray.Add (t);
				t = null;
			}

			JObject request = new JObject ();
			try {
				request.Add ("command", "submitCategorySignature");
				request.Add ("categoryCode", Category.Code);
				request.Add ("signature", image);
				request.Add ("date", date);
				request.Add ("tasks", tasksArray);
				request.Add ("employee", SessionController.Instance.Employee);
			} catch (JsonException e) {
				Cirrious.CrossCore.Mvx.Trace (e.StackTrace);
			}
			await SendRequest (request);
		}

		protected override void HandlePassResponse(JObject response, string message)
		{
			TasksController TC = TasksController.Instance;
			// The category is looked up again by code rather than taken from the stored instance.
			// An unknown code is reported as a signature failure even though the server passed.
			Category category = TC.FindAllCategory (Category.Code);

			if (category == null) {
				Messenger.Publish (new SignatureCaptureFailMessage (this));
				return;
			}

			category.MarkManagerSigned (true);
			Messenger.Publish (new SignatureCaptureSuccessMessage (this));
		}

		protected override void HandleFailResponse(JObject response, string message)
		{
			Messenger.Publish (new SignatureCaptureFailMessage (this));
		}

		protected override void HandleNoDataConnection(string message)
		{
			Messenger.Publish(new ConnectionErrorMessage(this));
		}

	}
}
