/*
 * Fetches the targets for the session's employee and company and loads them into TasksController's
 * target types on the main thread. Only a pass reply updates any data. A fail reply is ignored. A
 * lost connection only publishes a ConnectionErrorMessage. As a result, the success callback runs
 * only after a pass reply.
 */
using FoodSafety.Core.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Messages;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using System.Threading.Tasks;

namespace FoodSafety.Core.Entities
{
    public class TargetEntity : BaseConnectionEntity
    {
        private Action SuccessCallbackAction { get; set; }

        public async Task GetTargets(Action successCallbackAction)
        {
            SessionController sessionController = SessionController.Instance;
            SuccessCallbackAction = successCallbackAction;
            var request = new JObject
            {
                {"command", "getTargets"},
                {"employee", sessionController.Employee},
                {"company", sessionController.Company}
            };
            await SendRequest(request);
        }

        protected override void HandlePassResponse(JObject response, string message)
        {
            IMvxMainThreadDispatcher dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
            try
            {
                JArray targets;
                try
                {
                    // A missing "Targets" key, or a value that is not an array, becomes an empty
                    // array, so PopulateTargetsTypes always receives a JArray.
                    targets = response["Targets"] as JArray ?? new JArray();
                }
                catch (NullReferenceException e)
                {
                    Mvx.Trace(e.StackTrace);
                    targets = new JArray();
                }
                // TasksController is changed only through the main-thread dispatcher, not directly
                // on the thread that delivered the response.
                dispatcher.RequestMainThreadAction(() => 
                {
                    TasksController.Instance.PopulateTargetsTypes(targets);
                });
            }
            catch (JsonException e)
            {
                Mvx.Trace(e.StackTrace);
                // If a JsonException escapes the reading above, the target types are cleared
                // rather than left as they were.
                dispatcher.RequestMainThreadAction(() =>
                {
                    TasksController.Instance.TargetsTypes.Clear();
                });
            }
            // Runs on both the populated and the cleared path; the TasksController work above was
            // only requested through the dispatcher.
            if (SuccessCallbackAction != null) SuccessCallbackAction();
        }

        protected override void HandleFailResponse(JObject response, string message)
        {
        }

        protected override void HandleNoDataConnection(string message)
        {
            Mvx.Resolve<IMvxMessenger>().Publish(
                new ConnectionErrorMessage(this)
            );
        }
    }
}
