/*
 * Stores the user's tasks on the device in a single SQLite table keyed by task number. Each task
 * is kept as JSON text and deserialised on every read, so every caller gets its own copy. AddTask
 * writes the server's copy with Modified false, and skips a row already marked modified.
 * UpdateTask writes a local change and sets Modified, and ModifiedTasks then returns what still
 * waits to be sent. Every access locks the one connection, and AddAllTasksToCategory writes a
 * whole batch inside a single transaction.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;

using FoodSafety.Core.Controllers;
using FoodSafety.Core.Models;
using FoodSafety.Core.Services;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SQLite;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// The offline store of the user's tasks, in an SQLite database of the app: each task's JSON
    /// with the code and description of its category, and whether it was changed on this device
    /// and still waits to be sent. The server's copies never overwrite a changed task.
    /// </summary>
    public class DataService : IDataService
    {
        /// <summary>
        /// A bare file name; the constructor resolves it under the app's database folder.
        /// </summary>
        const string DatabaseName = "foodsafety.db3";
        /// <summary>
        /// Used as the lock object by every method, so calls from different threads reach the
        /// connection one at a time.
        /// </summary>
        readonly SQLiteConnection database;

        [Table("Tasks")]
        public class StoredTask
        {
            /// <summary>
            /// Task number is the primary key, so storing a task again replaces its row instead of
            /// adding a second one.
            /// </summary>
            [PrimaryKey]
            public string TaskNumber { get; set; }
            public string CategoryCode { get; set; }
            public string CategoryDescription { get; set; }
            public string Json { get; set; }
            /// <summary>
            /// Only UpdateTask sets this to true, and AddTask never writes over a modified row, so
            /// once set it stays until the row is deleted.
            /// </summary>
            public bool Modified { get; set; }

            public Task ToTask()
            {
                // Parses the JSON on each call, so changing the returned task does not change the
                // stored row.
                return JsonConvert.DeserializeObject<Task>(Json);
            }
        }

        public DataService()
        {
            database = new SQLiteConnection(Application.Context.GetDatabasePath(DatabaseName).AbsolutePath);
            // An existing table is kept as it is, so stored tasks survive a restart of the app.
            database.CreateTable<StoredTask>();
        }

        public int AddTask(Task task, Category category)
        {
            return AddTask(JObject.FromObject(task), category);
        }

        public int AddTask(JObject task, Category category)
        {
            lock (database)
            {
                var stored = Find((string)task["taskNumber"]);
                // Returns 0 because no row was written; the local change is kept.
                if (stored != null && stored.Modified)
                    return 0;

                return database.InsertOrReplace(new StoredTask
                {
                    TaskNumber = (string)task["taskNumber"],
                    CategoryCode = category == null ? null : category.Code,
                    CategoryDescription = category == null ? null : category.Description,
                    Json = task.ToString(),
                    Modified = false
                });
            }
        }

        public void AddAllTasksToCategory(IEnumerable<Task> tasks, Category category)
        {
            lock (database)
            {
                // The batch is committed once at the end. AddTask takes the same lock again on the
                // same thread, which C#'s lock allows.
                database.RunInTransaction(() =>
                {
                    foreach (var task in tasks)
                        AddTask(task, category);
                });
            }
        }

        public Task TaskMatching(string taskNumber)
        {
            var stored = Find(taskNumber);
            return stored == null ? null : stored.ToTask();
        }

        public JObject TaskMatchingAsJson(string taskNumber)
        {
            var stored = Find(taskNumber);
            return stored == null ? null : JObject.Parse(stored.Json);
        }

        public List<Task> AllTasks()
        {
            return Stored().Select(s => s.ToTask()).ToList();
        }

        public Dictionary<string, List<Task>> AllTasksByCategory()
        {
            // Tasks without a category are grouped under the empty string, because a dictionary
            // key cannot be null.
            return Stored().GroupBy(s => s.CategoryCode ?? string.Empty)
                .ToDictionary(g => g.Key, g => g.Select(s => s.ToTask()).ToList());
        }

        public List<Category> AllCategories()
        {
            // Categories are built only from stored rows, one per code, each with the description
            // of the first row found for that code.
            return Stored().Where(s => s.CategoryCode != null).GroupBy(s => s.CategoryCode)
                .Select(g => new Category(g.Key, g.First().CategoryDescription)).ToList();
        }

        public int TaskCount
        {
            get
            {
                lock (database)
                    return database.Table<StoredTask>().Count();
            }
        }

        public int UpdateTask(Task task)
        {
            return UpdateTask(JObject.FromObject(task));
        }

        /// <summary>
        /// Stores a task changed on this device, to be sent later. A task not stored yet is filed
        /// under the user's category that holds it.
        /// </summary>
        public int UpdateTask(JObject task)
        {
            // A null task writes nothing and returns 0.
            if (task == null)
                return 0;

            lock (database)
            {
                var taskNumber = (string)task["taskNumber"];
                var stored = Find(taskNumber) ?? new StoredTask { TaskNumber = taskNumber };
                // Only a row with no category yet looks one up, so an existing row keeps its
                // category. When no user category holds the task, the category stays null.
                if (stored.CategoryCode == null)
                {
                    var category = TasksController.Instance.UserCategories.FirstOrDefault(c => c.HasTask(taskNumber));
                    stored.CategoryCode = category == null ? null : category.Code;
                    stored.CategoryDescription = category == null ? null : category.Description;
                }
                stored.Json = task.ToString();
                stored.Modified = true;
                return database.InsertOrReplace(stored);
            }
        }

        public int DeleteTask(Task task)
        {
            lock (database)
                return database.Delete<StoredTask>(task.TaskNumber);
        }

        /// <summary>
        /// Empties the store; answers the number of tasks left, so 0 means it is empty.
        /// </summary>
        public int DeleteAllTasks()
        {
            lock (database)
            {
                database.DeleteAll<StoredTask>();
                // Returns the count taken after the delete; TaskCount takes the same lock again on
                // this thread.
                return TaskCount;
            }
        }

        public List<Task> ModifiedTasks()
        {
            return Stored().Where(s => s.Modified).Select(s => s.ToTask()).ToList();
        }

        public bool HasTask(string taskNumber)
        {
            return Find(taskNumber) != null;
        }

        public bool TaskIsModified(string taskNumber)
        {
            var stored = Find(taskNumber);
            return stored != null && stored.Modified;
        }

        StoredTask Find(string taskNumber)
        {
            lock (database)
                return database.Find<StoredTask>(taskNumber);
        }

        List<StoredTask> Stored()
        {
            lock (database)
                return database.Table<StoredTask>().ToList();
        }
    }
}
