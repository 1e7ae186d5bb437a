/*
 * Drives the offline task store through a logged-in session. It checks the tasks that login stored
 * for one category, then saves a local change to one of them. It then adds the category's tasks
 * again, as a refresh would, and checks that the change survives. Last, it checks what emptying
 * the store returns.
 */
using System.Linq;
using Cirrious.CrossCore;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FoodSafety.Tests.Droid
{
    /// <summary>
    /// The rules of the app's offline task store (DataService) that login, refresh and the
    /// offline upload rest on.
    /// </summary>
    public class OfflineStoreTests
    {
        [Fact]
        public void ALocalChangeOutlivesTheServersCopyAndEmptyingAnswersZero()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                app.LogIn("emma", "emma123");
                var store = Mvx.Resolve<IDataService>();
                var category = TasksController.Instance.FindUserCategory("102");

                // Login stored the user's tasks under their categories' codes, none changed.
                Assert.Equal(new[] { "1001", "1002", "1004" }, store.AllTasksByCategory()["102"].Select(t => t.TaskNumber).OrderBy(n => n));
                Assert.Empty(store.ModifiedTasks());

                var changed = store.TaskMatching("1001");
                changed.Comment = "Fridge 2 was open";
                changed.ManagerSigned = true;
                changed.ManagerSignedWhen = "20261214093000";
                store.UpdateTask(JObject.FromObject(changed));
                // A null object is refused with a count of zero rather than an exception, and the
                // change saved just before must stay.
                Assert.Equal(0, store.UpdateTask((JObject)null));
                // Adding the category's tasks again, as login loaded them, must not replace the
                // task already marked modified or its local comment and sign-off.
                store.AddAllTasksToCategory(category.Tasks, category);

                Assert.True(store.TaskIsModified("1001"));
                Assert.Equal("Fridge 2 was open", store.ModifiedTasks().Single().Comment);
                Assert.Equal("Signed off 12/14/2026 9:30 AM", store.ModifiedTasks().Single().SignedOffText);
                // The delete call returns zero even though tasks were stored, and the count reads
                // zero afterwards.
                Assert.Equal(0, store.DeleteAllTasks());
                Assert.Equal(0, store.TaskCount);
            }
        }
    }
}
