/*
 * Declares task storage under categories. It covers adds from models or JSON, a bulk add, lookups
 * by task number, listing and grouping by category, updates, deletes and modified-task queries.
 * TasksController.AddTasksToDatabase uses HasTask and TaskIsModified to choose which tasks reach
 * AddAllTasksToCategory.
 */
using System.Collections.Generic;
using FoodSafety.Core.Models;
using Newtonsoft.Json.Linq;

namespace FoodSafety.Core.Services
{
    public interface IDataService
    {
        int AddTask(Task task, Category category);
        int AddTask(JObject task, Category category);
        void AddAllTasksToCategory(IEnumerable<Task> tasks, Category category);

        Task TaskMatching(string taskNumber);
        JObject TaskMatchingAsJson(string taskNumber);

        List<Task> AllTasks();
        Dictionary<string, List<Task>> AllTasksByCategory();
        List<Category> AllCategories();

        int TaskCount { get; }
        int UpdateTask(Task task);
        int UpdateTask(JObject task);
        int DeleteTask(Task task);
        int DeleteAllTasks();

        List<Task> ModifiedTasks();

        bool HasTask(string taskNumber);
        bool TaskIsModified(string taskNumber);
    }
}
