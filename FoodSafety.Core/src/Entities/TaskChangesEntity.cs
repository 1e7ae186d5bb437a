/*
 * Sends a task's changes to the server, then refreshes the task list, and routes the server's
 * reply to the caller's callbacks. SendChanges posts the whole task with its signature and the
 * session employee, while SendManagerChanges posts only the company, task number and manager
 * comment. Each send first stores its callbacks and a serialized copy of the task on the instance.
 * The overridden handlers read that stored state when the base class reports a pass, a fail or no
 * data connection. Reusing one instance carries that state from one send to the next.
 */
#region

using System;
using Cirrious.CrossCore;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services;
using FoodSafety.Core.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace FoodSafety.Core.Entities
{
    /// <summary>
    ///     Controls a connection made to a server that should store changes made to a
    ///     task.
    /// </summary>
    internal class TaskChangesEntity : BaseConnectionEntity
    {
        /// <summary>
        /// Serialized copy of the last task passed to SendChanges or SendManagerChanges, kept so
        /// HandleNoDataConnection can store it locally.
        /// </summary>
        private JObject Task { get; set; }
        private Action SuccessCallBackAction { get; set; }
        private Action<string> FailureCallBackAction { get; set; }


        #region Operations

        /// <summary>
        ///     Method sends the task object to the server as JObject
        /// </summary>
        /// <param name="task"></param>
        /// <param name="successCallbackAction"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task SendChanges(Models.Task task, Action successCallbackAction)
        {
            // SendChanges never sets FailureCallBackAction, so a fail response runs whatever
            // failure callback an earlier SendManagerChanges left on this instance, or nothing.
            var sessionData = SessionController.Instance;

            // If serializing throws NullReferenceException, the trace is logged and nothing is
            // sent, so no callback runs.
            try
            {
                Task = JObject.FromObject(task);
            }
            catch (NullReferenceException e)
            {
                Mvx.Trace(e.StackTrace);
                return;
            }

            SuccessCallBackAction = successCallbackAction;

            var request =
                new JObject
                {
                    {"command", "submitTaskChanges"},
                    {"changes", Task},
                    {"signature", StringUtilities.GenerateImageJArray(task.Signature)},
                    {"employee", sessionData.Employee}
                };

            // The task list is refreshed only after this await completes, so the refresh sees the
            // submitted changes' outcome.
            await SendRequest(request);

            try
            {
                // The refresh uses an empty callback, and any exception from it is only traced, so
                // a failed refresh never reaches the caller.
                await new TasksEntity().GetTasks(() => { });
            }
            catch (Exception e)
            {
                Mvx.Trace(e.StackTrace);
            }
        }


        public async System.Threading.Tasks.Task SendManagerChanges(Models.Task task, Action successCallBackAction,
            Action<string> failureCallBackAction)
        {
            var sessionData = SessionController.Instance;

            SuccessCallBackAction = successCallBackAction;
            FailureCallBackAction = failureCallBackAction;
            // Unlike SendChanges, a serialization exception here is not caught and reaches the
            // caller before any request is sent.
            Task = JObject.FromObject(task);

            // A null manager comment is sent as an empty string.
            var request =
                new JObject
                {
                    {"command", "submitManagerTaskChanges"},
                    {"company", sessionData.Company},
                    {"taskNumber", task.TaskNumber},
                    {"managerComment", task.ManagerComment ?? ""}
                };

            await SendRequest(request);

            try
            {
                // ManagerDate is formatted as eight digits, year then month then day with no
                // separators, and the refresh fetches tasks for that day.
                var date = SessionController.Instance.ManagerDate.ToString("yyyyMMdd");
                await new TasksEntity().GetTasks(date, () => { });
            }
            catch (Exception e)
            {
                Mvx.Trace(e.StackTrace);
            }
        }


        #endregion

        protected override void HandlePassResponse(JObject response, string message)
        {
            SuccessCallBackAction?.Invoke();
        }

        protected override void HandleFailResponse(JObject response, string message)
        {
            FailureCallBackAction?.Invoke(message);
        }

        /// <summary>
        /// No callback runs here, so the caller gets neither success nor failure when the
        /// connection is missing.
        /// </summary>
        protected override void HandleNoDataConnection(string message)
        {
            var dataService = Mvx.Resolve<IDataService>();
            // Stores the JObject captured by the send for a later offline upload.
            dataService.UpdateTask(Task);
        }
    }
}
