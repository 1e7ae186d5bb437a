/*
 * Asks the server to invalidate a task, sending the serialized task and its signature. On a pass
 * response it sets Invalid on the caller's own task object. With no data connection it publishes a
 * connection error through the supplied messenger. A fail response does nothing.
 */
#region

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace FoodSafety.Core.Entities
{
    internal class TaskInvalidateEntity : BaseConnectionEntity
    {
        private IMvxMessenger Messenger { get; set; }

        private Models.Task Task { get; set; }

        public async System.Threading.Tasks.Task Invalidate(Models.Task task, IMvxMessenger messenger)
        {
            Messenger = messenger;

            // The reference, not a copy, is kept so HandlePassResponse changes the object the
            // caller holds.
            Task = task;
            var request = new JObject();
            // If a JsonException is thrown, the request is still sent with only the fields added
            // before the failure.
            try
            {
                request.Add("command", "invalidateTask");
                request.Add("task", JObject.FromObject(task));
                request.Add("signature", StringUtilities.GenerateImageJArray(task.Signature));
            }
            catch (JsonException e)
            {
                Mvx.Trace(e.StackTrace);
            }
            await SendRequest(request);
        }

        protected override void HandlePassResponse(JObject response, string message)
        {
            Task.Invalid = true;
        }

        protected override void HandleFailResponse(JObject response, string message)
        {
        }


        protected override void HandleNoDataConnection(string message)
        {
            // The message carries this entity as its sender.
            Messenger.Publish(new Messages.ConnectionErrorMessage(this));
        }
    }
}
