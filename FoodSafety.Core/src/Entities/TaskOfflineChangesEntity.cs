#region

using System;
using System.Linq;
using Cirrious.CrossCore;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services;
using FoodSafety.Core.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace FoodSafety.Core.Entities
{
    internal class TaskOfflineChangesEntity : BaseConnectionEntity
    {
        private Action SuccessCallbackAction { get; set; }

        /// <summary>
        ///     POST connection to save multiple changes made to tasks while there is no internet.
        /// </summary>
        /// <param name="modifiedTasks">Tasks that have changes to update</param>
        /// <param name="successCallbackAction"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task SendOfflineChanges(System.Collections.Generic.List<Models.Task> modifiedTasks,
            Action successCallbackAction)
        {
            SuccessCallbackAction = successCallbackAction;
            var sessionData = SessionController.Instance;
            JObject request = CreateRequest(modifiedTasks);
            await SendRequest(request);
        }


        /// <summary>
        ///     Method creates the task change request of multiple task changes. The request is called submitOfflineChanges.
        /// </summary>
        /// <param name="changes"></param>
        /// <returns></returns>
        private static JObject CreateRequest(System.Collections.Generic.IEnumerable<Models.Task> changes)
        {
            var chanegeRequests = new JArray();

            var sessionData = SessionController.Instance;

            foreach (var item in changes)
            {
                // Only non-empty signatures are converted. The caller's task objects are changed
                // in place, so they keep the converted text afterwards.
                if (item.Signature != "")
                {
                    item.Signature = StringUtilities.GenerateImageJArray(item.Signature).ToString();
                }


                // Serialized after the signature is replaced, so each change carries the converted
                // signature.
                chanegeRequests.Add(JObject.FromObject(item));
            }

            return new JObject(
                new JProperty("command", "submitOfflineChanges"),
                new JProperty("employee", sessionData.Employee),
                new JProperty("changes", chanegeRequests)
            );
        }


        protected override void HandlePassResponse(JObject response, string message)
        {
            var dataService = Mvx.Resolve<IDataService>();
            // Delete the tasks from the database
            if (dataService.DeleteAllTasks() != 0)
            {
            }
            else
            {
                SuccessCallbackAction?.Invoke();
            }
        }

        /// <summary>
        /// On failure the locally stored tasks are not deleted, so they remain for another upload.
        /// </summary>
        protected override void HandleFailResponse(JObject response, string message)
        {
        }

        /// <summary>
        /// Nothing is deleted or reported when there is no connection.
        /// </summary>
        protected override void HandleNoDataConnection(string message)
        {
        }
    }
}
