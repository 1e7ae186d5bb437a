/*
 * Fetches the employee's task categories from the server and loads them into TasksController. When
 * the server reports no data connection, it falls back to the local database. A pass reply yields
 * three category arrays, each handed to the main thread in turn; only the user categories are also
 * written to the database, after which an UpdatedTasksMessage is published. A fail reply is
 * broadcast as a LoginErrorMessage carrying the server's message. A no-connection reply publishes
 * a ConnectionErrorMessage and, unless TasksController.HasLoaded is already set, rebuilds the user
 * categories from stored categories and tasks.
 */
using FoodSafety.Core.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Messages;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using FoodSafety.Core.Models;
using System.Collections.Generic;
using FoodSafety.Core.Services;

namespace FoodSafety.Core.Entities
{
    public class TasksEntity : BaseConnectionEntity
    {
        private IMvxMessenger messenger;
        private Action SuccessCallbackAction { get; set; }
        public IMvxMessenger Messenger
        {
            get
            {
                // Resolves the messenger on first use and reuses it afterwards.
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }
        /// <summary>
        /// The return type is written in full because the plain name Task in this file refers to
        /// another imported type, used in HandleNoDataConnection.
        /// </summary>
        public async System.Threading.Tasks.Task GetTasks(Action successCallbackAction)
        {
            SessionController sessionController = SessionController.Instance;
            // A null callback keeps any callback stored by an earlier call, unlike the managerDate
            // overload, which always replaces it.
            if (successCallbackAction != null)
                SuccessCallbackAction = successCallbackAction;
            var request = new JObject
            {
                {"command", "getTasks"},
                {"employee", sessionController.Employee},
                {"company", sessionController.Company}
            };
            await SendRequest(request);
        }
        /// <summary>
        /// Date parameter is used for camera usage
        /// </summary>
        public async System.Threading.Tasks.Task GetTasks(string managerDate, Action successCallbackAction)
        {
            SessionController sessionController = SessionController.Instance;
            SuccessCallbackAction = successCallbackAction;
            var request = new JObject
            {
                {"command", "getTasks"},
                {"employee", sessionController.Employee},
                {"managerDate", string.IsNullOrEmpty(managerDate) ? "" : managerDate},
                {"company", sessionController.Company}
            };
            await SendRequest(request);
        }

        protected override void HandlePassResponse(JObject response, string message)
        {
            IMvxMainThreadDispatcher dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
            try
            {
                JArray categoriesResponse;
                try
                {
                    categoriesResponse = response["allCategories"] as JArray ?? new JArray();
                }
                catch (NullReferenceException e)
                {
                    Mvx.Trace(e.StackTrace);
                    categoriesResponse = new JArray();
                }
                // The lambda captures the variable, not its current value; copying into a fresh
                // local keeps the queued action on the "allCategories" array even though
                // categoriesResponse is reassigned below.
                JArray allResponse = categoriesResponse;
                dispatcher.RequestMainThreadAction(() => TasksController.Instance.PopulateAllTasks(allResponse));

                try
                {
                    categoriesResponse = response["unassignedCategories"] as JArray ?? new JArray();
                }
                catch (NullReferenceException e)
                {
                    Mvx.Trace(e.StackTrace);
                    categoriesResponse = new JArray();
                }
                JArray unassignedResponse = categoriesResponse;
                dispatcher.RequestMainThreadAction(() => TasksController.Instance.PopulateUnassignedTasks(unassignedResponse));

                try
                {
                    categoriesResponse = response["userCategories"] as JArray ?? new JArray();
                }
                catch (NullReferenceException e)
                {
                    Mvx.Trace(e.StackTrace);
                    categoriesResponse = new JArray();
                }
                // categoriesResponse is not reassigned after this point, so capturing it directly
                // is enough.
                dispatcher.RequestMainThreadAction(() =>
                {
                    // Subscribers to UpdatedTasksMessage are notified only after the user
                    // categories are populated and stored.
                    TasksController.Instance.PopulateUserTasks(categoriesResponse);
                    TasksController.Instance.AddTasksToDatabase(categoriesResponse);
                    Mvx.Resolve<IMvxMessenger>().Publish(new UpdatedTasksMessage(this));
                });
            }
            catch (JsonException e)
            {
                Mvx.Trace(e.StackTrace);
                // On a JsonException, all three category lists and the target types are cleared on
                // the main thread.
                dispatcher.RequestMainThreadAction(() =>
                {
                    TasksController.Instance.UserCategories.Clear();
                    TasksController.Instance.UnassignedCategories.Clear();
                    TasksController.Instance.AllCategories.Clear();
                    TasksController.Instance.TargetsTypes.Clear();
                });
            }
            // Runs whether the categories were populated or cleared.
            if (SuccessCallbackAction != null) SuccessCallbackAction();
        }

        protected override void HandleFailResponse(JObject response, string message)
        {
            // The message is empty when the reply could not be parsed.
            Messenger.Publish(
                new LoginErrorMessage(this, message)
            );
        }

        protected override void HandleNoDataConnection(string message)
        {
            Messenger.Publish(
                new ConnectionErrorMessage(this)
            );
            // if no connection, then read from a local database
            TasksController tasksController = TasksController.Instance;
            if (tasksController.HasLoaded) return; // data is already ready, don't reload
            IDataService dataService = Mvx.Resolve<IDataService>();
            // load tasks from database and add to categories
            Dictionary<string, List<Task>> tasks;
            try
            {
                // A NullReferenceException here returns before HasLoaded is set, so a later
                // no-connection reply tries the database again.
                tasks = dataService.AllTasksByCategory();
            }
            catch (NullReferenceException e)
            {
                Mvx.Trace(e.StackTrace);
                return;
            }
            // load categories from database
            List<Category> allCategories = dataService.AllCategories();
            foreach (Category category in allCategories)
            {
                // Stored categories are appended to UserCategories without clearing it first.
                tasksController.UserCategories.Add(category);
            }
            // HasLoaded is set before any tasks are attached to the categories.
            tasksController.HasLoaded = true;
            // fill each category with tasks
            foreach (KeyValuePair<string, List<Task>> valuePair in tasks)
            {
                // find a user's category
                Category category = tasksController.FindUserCategory(valuePair.Key);
                // Tasks whose category key matches no user category are dropped.
                if (category == null) continue;
                // add any tasks into that category
                foreach (Task task in valuePair.Value)
                {
                    // Tasks are matched by TaskNumber: if the category already holds task 5, a
                    // stored task 5 replaces it instead of being added a second time.
                    if (category.HasTask(task.TaskNumber))
                    {
                        category.ReplaceTask(task);
                    }
                    else
                    {
                        category.AddTask(task);
                    }
                }
            }
        }
    }
}
