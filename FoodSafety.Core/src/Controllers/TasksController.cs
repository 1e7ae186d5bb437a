/*
 * Keeps one shared, lazily created set of observable category and target-type lists, each refilled
 * from JSON arrays, and offers case-insensitive lookups by category code. AddTasksToDatabase walks
 * a JSON array of categories and hands each category's new or unmodified tasks to the data
 * service. It looks up categories in UserCategories, so PopulateUserTasks should run first. The
 * data service is resolved through Mvx on first use, so IDataService must be registered by then.
 * HasLoaded becomes true after any Populate call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using Cirrious.CrossCore;
using Newtonsoft.Json;
using Cirrious.CrossCore.Platform;
using Newtonsoft.Json.Linq;

namespace FoodSafety.Core.Controllers
{
    public sealed class TasksController
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the instance on first access to Instance. Because the constructor
        /// is public, calling new directly gives a separate instance with its own empty
        /// collections.
        /// </summary>
        private static readonly Lazy<TasksController> lazy = new Lazy<TasksController>(() => new TasksController());

        public static TasksController Instance { get { return lazy.Value; } }

        private IDataService dataService;

        public ObservableCollection<Category> UserCategories { get; set; }
        public ObservableCollection<Category> UnassignedCategories { get; set; }
        public ObservableCollection<Category> AllCategories { get; set; }

        public ObservableCollection<TargetType> TargetsTypes { get; set; }

        /// <summary>
        /// Set to true by all four Populate methods and never cleared here, so it does not show
        /// which list was filled.
        /// </summary>
        public bool HasLoaded { get; set; }

        private IDataService DataService
        {
            get
            {
                // Resolved on first access and cached, so later accesses reuse the same service.
                dataService = dataService ?? Mvx.Resolve<IDataService>();
                return dataService;
            }
        }

        public TasksController()
        {
            UserCategories = new ObservableCollection<Category>();
            UnassignedCategories = new ObservableCollection<Category>();
            AllCategories = new ObservableCollection<Category>();
            TargetsTypes = new ObservableCollection<TargetType>();
        }

        public void PopulateUserTasks(JArray categories)
        {
            // Clearing first means the list holds only the latest array. Observers see a reset,
            // then one add per element.
            UserCategories.Clear();

            foreach (var categoryJson in categories)
            {
                UserCategories.Add(JsonConvert.DeserializeObject<Category>(categoryJson.ToString()));
            }

            HasLoaded = true;
        }

        public void PopulateTargetsTypes(JArray targetTypes)
        {
            TargetsTypes.Clear();

            foreach (var targetTypeJson in targetTypes)
            {
                TargetsTypes.Add(JsonConvert.DeserializeObject<TargetType>(targetTypeJson.ToString()));
            }

            HasLoaded = true;
        }

        public void PopulateUnassignedTasks(JArray categories)
        {
            UnassignedCategories.Clear();

            foreach (var categoryJson in categories)
            {
                UnassignedCategories.Add(JsonConvert.DeserializeObject<Category>(categoryJson.ToString()));
            }

            HasLoaded = true;
        }

        public void PopulateAllTasks(JArray categories)
        {
            AllCategories.Clear();

            foreach (var categoryJson in categories)
            {
                AllCategories.Add(JsonConvert.DeserializeObject<Category>(categoryJson.ToString()));
            }

            HasLoaded = true;
        }

        public void AddTasksToDatabase(JArray categories)
        {
            foreach (var categoryJson in categories)
            {
                // A fresh list per category, so each category gets its own bulk add call.
                List<Task> unmodifiedTasks = new List<Task>();

                // If no user category matches, category is null and is passed on as is.
                var category = FindUserCategory(categoryJson["code"].ToString());


                foreach (var taskJson in categoryJson["tasks"])
                {
                    try
                    {
                        var task = JsonConvert.DeserializeObject<Task>(taskJson.ToString());

                        //If the task doesn't exist or hasn't been modified locally
                        if (!DataService.HasTask(task.TaskNumber) || !DataService.TaskIsModified(task.TaskNumber))
                        {
                            unmodifiedTasks.Add(task);
                        }

                    }
                    catch (JsonException ex)
                    {
                        Mvx.Trace(ex.StackTrace);
                    }
                }

                // An empty batch makes no data service call.
                if (unmodifiedTasks.Count > 0)
                {
                    DataService.AddAllTasksToCategory(unmodifiedTasks, category);
                }
            }
        }

        public Category FindUserCategory(string code)
        {
            // Matching uses ordinal comparison ignoring case, so "abc" finds "ABC". The result is
            // null when nothing matches, and SingleOrDefault throws if two codes match.
            return UserCategories.SingleOrDefault(c => string.Compare(c.Code, code, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public Category FindUnassignedCategory(string code)
        {
            return UnassignedCategories.SingleOrDefault(c => string.Compare(c.Code, code, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public Category FindAllCategory(string code)
        {
            return AllCategories.SingleOrDefault(c => string.Compare(c.Code, code, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public bool HasUserCategory(string code)
        {
            // Any stops at the first match, so duplicate codes do not throw here, unlike the Find
            // methods.
            return UserCategories.Any(c => string.Compare(c.Code, code, StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
