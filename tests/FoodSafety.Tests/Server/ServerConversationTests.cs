/*
 * Drives the core's entity classes and task methods against a real server process started by
 * ServerFixture, then checks the results through published messages, the SessionController and
 * TasksController singletons, and secure persistence. Every test except the address check logs in
 * first with the fixture's Login helper. After a change, most tests reload tasks or targets, so
 * the assertions read what the server kept rather than the local object. Each test calls Watch
 * before the action it observes, because only messages published after subscribing are collected.
 * One test stops the server to produce connection errors and fill the offline queue, then restarts
 * it over the same data folder.
 */
using System;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Entities;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using FoodSafety.Core.Utilities;
using Xunit;

namespace FoodSafety.Tests.Server
{
    /// <summary>Each conversation the core has with the server, through the core's own entities.</summary>
    public class ServerConversationTests : ServerFixture
    {
        [Fact]
        public async System.Threading.Tasks.Task TestingAnAddressKeepsItOnlyWhenTheServerAnswers()
        {
            // Subscribing here, before any call, matters: Watch only collects messages published
            // after it subscribes.
            var found = Watch<ServerFoundMessage>();
            var notFound = Watch<ServerNotFoundMessage>();
            var settings = Mvx.Resolve<IAppSettings>();

            // A good address publishes one ServerFoundMessage and is stored as the settings'
            // BaseUri; Url already ends in a slash from the fixture.
            await new ServerEntity().TestServerConnection(Url, Messenger);
            Assert.Single(found);
            Assert.Equal(Url, settings.BaseUri);

            // An address where something answers, but not this server.
            await new ServerEntity().TestServerConnection(Url + "status", Messenger);
            // The failed check publishes ServerNotFoundMessage and leaves nothing saved under the
            // "serverData" key.
            Assert.Single(notFound);
            Assert.Null(Mvx.Resolve<ISecurePersistance>().Value("serverData"));
        }

        [Fact]
        public async System.Threading.Tasks.Task LoginFillsTheSessionAndRefusesABadPasswordOrAnUnreachableServer()
        {
            var loginErrors = Watch<LoginErrorMessage>();
            var connectionErrors = Watch<ConnectionErrorMessage>();
            var session = SessionController.Instance;

            // A wrong password yields exactly one LoginErrorMessage carrying the server's text,
            // and the session stays logged out.
            await new LoginEntity().LoginRequest("emma", "wrong", Messenger);
            Assert.Equal("Invalid user name or password", Assert.Single(loginErrors).Message);
            Assert.False(session.IsLoggedIn);

            // All the session fields asserted below come from this one successful login; the four
            // manager flags must all be true.
            await Login("Mark", "mark123");
            Assert.Equal("M200", session.Employee);
            Assert.Equal("Mark Lewis", session.Name);
            Assert.True(session.IsManager && session.AllowTargetTab && session.SupportsManagerComments && session.SupportsMultipleManagerSignOff);
            Assert.Equal("Harbour Kitchen", session.Company);
            Assert.Equal(new[] { "Harbour Kitchen", "Market Deli" }, session.Companies);
            Assert.Equal(40, session.MaxStepValueLength);
            Assert.Equal("Mark", Mvx.Resolve<ISecurePersistance>().Value("username"));

            // Stopping and nulling Server also stops the fixture's Dispose from disposing it a
            // second time, because Dispose uses the null-conditional call.
            Server.DisposeAsync().AsTask().Wait();
            Server = null;
            // With nothing listening, the failure is reported as ConnectionErrorMessage rather
            // than LoginErrorMessage, and the earlier successful login no longer counts.
            await new LoginEntity().LoginRequest("emma", "emma123", Messenger);
            Assert.Single(connectionErrors);
            Assert.False(session.IsLoggedIn);
        }

        [Fact]
        public async System.Threading.Tasks.Task TasksArriveAsTheEmployeesOpenAndManagersLists()
        {
            var updated = Watch<UpdatedTasksMessage>();
            var loginErrors = Watch<LoginErrorMessage>();
            await Login("emma", "emma123");

            // An empty date string fills the user's and the unassigned categories, leaves
            // AllCategories empty and publishes one UpdatedTasksMessage.
            await new TasksEntity().GetTasks("", null);
            Assert.Single(updated);
            Assert.Equal(new[] { "101", "102" }, Tasks.UserCategories.Select(c => c.Code));
            // SelectMany keeps category order, so 101's tasks 1003 and 1006 come before 102's
            // tasks 1001, 1002 and 1004; within a category the order is not by task number.
            Assert.Equal(new[] { "1003", "1006", "1001", "1002", "1004" }, Tasks.UserCategories.SelectMany(c => c.Tasks).Select(t => t.TaskNumber));
            Assert.Equal(new[] { "1011", "1009", "1007", "1008" }, Tasks.UnassignedCategories.SelectMany(c => c.Tasks).Select(t => t.TaskNumber));
            Assert.Empty(Tasks.AllCategories);

            var fridge = Tasks.FindUserCategory("102").FindTask("1001");
            // The first step is a drop-down that starts on the default entry, and the untouched
            // task does not pass its requirements.
            Assert.True(fridge.Fields[0].IsDropDown);
            Assert.Equal(TaskField.DefaultDropDownString, fridge.Fields[0].SelectedValue.Value);
            Assert.False(fridge.PassesRequirements());
            Assert.Equal("PROBE-07", Tasks.FindUserCategory("102").FindTask("1002").Fields[1].Barcode);
            Assert.Equal("COLDROOM-01", Tasks.FindUserCategory("101").FindTask("1003").TargetBarcode);
            Assert.Equal(new MvxColor(255, 68, 68), Tasks.FindUserCategory("101").FindTask("1006").BackgroundColor);

            // The manager's tab asks for another day.
            await Login("mark", "mark123");
            // A yyyyMMdd date makes GetTasks fill AllCategories for that day; the day before today
            // holds tasks 1006 and 1005.
            await new TasksEntity().GetTasks(DateTime.Today.AddDays(-1).ToString("yyyyMMdd"), null);
            Assert.Equal(new[] { "1006", "1005" }, Tasks.AllCategories.SelectMany(c => c.Tasks).Select(t => t.TaskNumber));
            Assert.True(Tasks.FindAllCategory("102").FindTask("1005").Completed);

            // A company the manager has no access to makes the next load publish a
            // LoginErrorMessage with the server's refusal.
            SessionController.Instance.Company = "Nowhere";
            await new TasksEntity().GetTasks(Today, null);
            Assert.Equal("Mark Lewis has no access to company Nowhere", Assert.Single(loginErrors).Message);
        }

        [Fact]
        public async System.Threading.Tasks.Task TargetsAreListedAndSwitched()
        {
            await Login("mark", "mark123");
            // GetTargets fills TargetsTypes with each type and its child targets, in the server's
            // order.
            await new TargetEntity().GetTargets(null);
            Assert.Equal(new[] { "Fridges", "Freezers", "Rooms" }, Tasks.TargetsTypes.Select(t => t.Name));
            Assert.Equal(new[] { "Fridge 1", "Fridge 2", "Walk-in fridge" }, Tasks.TargetsTypes[0].Children.Select(t => t.Name));

            int passed = 0, failed = 0;
            // Each SetTarget call runs exactly one of its two callbacks, so the three calls add up
            // to two passes and one failure.
            await new TargetActiveEntity().SetTarget(() => passed++, () => failed++, "Fridges", true, true);
            await new TargetActiveEntity().SetTarget(() => passed++, () => failed++, "Freezer 2", true, false);
            // A target type is not one target.
            await new TargetActiveEntity().SetTarget(() => passed++, () => failed++, "Freezers", true, false);
            Assert.Equal(2, passed);
            Assert.Equal(1, failed);

            // The reload shows what the server kept: the Fridges type is inactive, and so is the
            // second child of Freezers.
            await new TargetEntity().GetTargets(null);
            Assert.Equal(new[] { true, false, false }, Tasks.TargetsTypes.Select(t => t.Inactive));
            Assert.Equal(new[] { false, true }, Tasks.TargetsTypes[1].Children.Select(t => t.Inactive));
        }

        [Fact]
        public async System.Threading.Tasks.Task AnOpenTaskIsClaimedOnce()
        {
            var errors = Watch<ErrorAssigningTaskMessage>();
            await Login("emma", "emma123");
            await new TasksEntity().GetTasks("", null);
            // Task 1007 starts in the unassigned list of category 103, so it can be claimed.
            var task = Tasks.FindUnassignedCategory("103").FindTask("1007");

            var assigned = false;
            // AssignTask runs its callback only when the claim succeeds.
            await task.AssignTask(() => assigned = true);
            Assert.True(assigned);
            // After the reload, the task appears in the user's category 103 and no longer in the
            // unassigned one.
            await new TasksEntity().GetTasks("", null);
            Assert.True(Tasks.FindUserCategory("103").HasTask("1007"));
            Assert.False(Tasks.FindUnassignedCategory("103").HasTask("1007"));

            await Login("sam", "sam123");
            // A second user claiming the same task gets one ErrorAssigningTaskMessage, and the
            // callback that would reset assigned never runs.
            await task.AssignTask(() => assigned = false);
            Assert.True(assigned);
            Assert.Single(errors);
        }

        [Fact]
        public async System.Threading.Tasks.Task ACompletedTaskAndTheManagersCommentAreKept()
        {
            await Login("emma", "emma123");
            await new TasksEntity().GetTasks("", null);
            var task = Tasks.FindUserCategory("102").FindTask("1001");
            // Start, then set the step values and comment, then Complete: this is the sequence
            // that finishes a task before sending it.
            task.Start();
            // Index 1 is the first real choice, because index 0 holds the default drop-down entry.
            task.Fields[0].SelectedValue = task.Fields[0].Values[1];
            task.Fields[1].SelectedValue = new TaskValue { Value = "2.5" };
            task.Comment = "Door was ajar";
            // The employee's screen drops the drop-down's default entry from the step's values.
            task.Fields[0].Values.RemoveAt(0);
            task.Complete();
            var saved = false;
            // On success SendChanges runs its callback, and TasksController then holds a new
            // object for the task, as the NotSame check shows.
            await task.SendChanges(() => saved = true);
            Assert.True(saved);

            var kept = Tasks.FindUserCategory("102").FindTask("1001");
            Assert.NotSame(task, kept);
            Assert.True(kept.Completed);
            Assert.Equal("Door was ajar", kept.Comment);
            Assert.Equal(new[] { "0-3 C", "2.5" }, kept.Fields.Select(f => f.SelectedValue.Value));
            // The kept step lists four values again, even though one was removed locally before
            // sending.
            Assert.Equal(4, kept.Fields[0].Values.Count);

            // Comments on a task are the manager's: the employee signed in on this device is refused.
            string refusal = null;
            kept.ManagerComment = "Check the door seal";
            // The refusal arrives as text through the second callback.
            await kept.SendManagerChanges(() => { }, message => refusal = message);
            Assert.Equal("Only a manager signed in on this device can comment on tasks", refusal);

            // Once a manager is signed in, the same task object is accepted, and the comment then
            // shows in AllCategories without another GetTasks call.
            await Login("mark", "mark123");
            var done = false;
            await kept.SendManagerChanges(() => done = true, message => refusal = message);
            Assert.True(done);
            Assert.Equal("Check the door seal", Tasks.FindAllCategory("102").FindTask("1001").ManagerComment);
        }

        [Fact]
        public async System.Threading.Tasks.Task ACategorySignOffNeedsASignatureAndMarksItsTasks()
        {
            var signed = Watch<SignatureCaptureSuccessMessage>();
            var notSigned = Watch<SignatureCaptureFailMessage>();
            await Login("mark", "mark123");
            await new TasksEntity().GetTasks(Today, null);
            var category = Tasks.FindAllCategory("101");

            // An empty signature publishes SignatureCaptureFailMessage and leaves the category's
            // ManagerSigned false.
            await new CategorySignatureEntity().SendCategorySignature(category, "", Today, Messenger);
            Assert.Single(notSigned);
            Assert.False(category.ManagerSigned);

            // A non-empty signature is accepted, and the local category object is marked
            // ManagerSigned straight away.
            await new CategorySignatureEntity().SendCategorySignature(category, new string('A', 7000), Today, Messenger);
            Assert.Single(signed);
            Assert.True(category.ManagerSigned);

            // After the reload, every task of the signed category carries a SignedOffText naming
            // the manager, while category 102 stays unsigned.
            await new TasksEntity().GetTasks(Today, null);
            var reloaded = Tasks.FindAllCategory("101");
            Assert.True(reloaded.Signed);
            Assert.All(reloaded.Tasks, t => Assert.EndsWith(" by Mark Lewis", t.SignedOffText));
            Assert.False(Tasks.FindAllCategory("102").Signed);
        }

        [Fact]
        public async System.Threading.Tasks.Task OnlyAnOpenTaskIsInvalidatedAndItsTargetShutDown()
        {
            await Login("mark", "mark123");
            await new TasksEntity().GetTasks(Today, null);
            // Task 1011 is open and task 1010 is completed; both are sent the same invalidation.
            var open = Tasks.FindAllCategory("101").FindTask("1011");
            var completed = Tasks.FindAllCategory("101").FindTask("1010");
            foreach (var task in new[] { open, completed })
            {
                task.Comment = "Out of gloves";
                task.ShutDownTarget = true;
                task.Signature = "c2lnbmVk";
                // Invalidate sends the comment, the shut-down flag and the signature together; the
                // loop checks no result, because the reload below decides.
                await task.Invalidate(Messenger);
            }

            await new TasksEntity().GetTasks(Today, null);
            var invalid = Tasks.FindAllCategory("101").FindTask("1011");
            // An invalidated task is shown dark grey, and its CreateCompleteText mentions the
            // invalidation.
            Assert.True(invalid.Invalid);
            Assert.Equal(MvxColors.DarkGray, invalid.BackgroundColor);
            Assert.Contains("Invalidated ", invalid.CreateCompleteText);
            // The completed task stays valid, so its invalidation was not applied.
            Assert.False(Tasks.FindAllCategory("101").FindTask("1010").Invalid);

            await new TargetEntity().GetTargets(null);
            // After the shut-down request, the Cold room target under Rooms is inactive.
            Assert.True(Tasks.TargetsTypes.Single(t => t.Name == "Rooms").Children.Single(t => t.Name == "Cold room").Inactive);
        }

        [Fact]
        public async System.Threading.Tasks.Task AChangeMadeWhileTheServerIsDownIsUploadedByTheNextReplication()
        {
            var connectionErrors = Watch<ConnectionErrorMessage>();
            var replicated = Watch<ReplicationCompleteMessage>();
            await Login("emma", "emma123");
            await new TasksEntity().GetTasks("", null);
            var task = Tasks.FindUserCategory("101").FindTask("1003");
            task.Start();
            task.Fields[0].SelectedValue = task.Fields[0].Values[1];
            task.Complete();

            // Server is not nulled here because it is reassigned below, and Dispose then stops the
            // new one.
            Server.DisposeAsync().AsTask().Wait();
            // With no server, the change is queued in the offline store under its taskNumber, and
            // one or more connection errors are published.
            await task.SendChanges(() => { });
            Assert.NotEmpty(connectionErrors);
            Assert.Equal("1003", (string)Assert.Single(Store.Queue)["taskNumber"]);

            // The server comes back with what it kept before.
            Server = FoodSafetyServer.Program.Start(Url, DataFolder);
            // ReplicationCompleteMessage can arrive after Replicate returns, so the loop polls up
            // to 100 times at 50 ms, about five seconds in all.
            await ReplicationController.Instance.Replicate();
            for (int i = 0; i < 100 && replicated.Count == 0; i++)
                await System.Threading.Tasks.Task.Delay(50);
            Assert.Single(replicated);
            // A successful upload empties the queue, and the reloaded task holds the value chosen
            // before the outage.
            Assert.Empty(Store.Queue);
            var kept = Tasks.FindUserCategory("101").FindTask("1003");
            Assert.True(kept.Completed);
            Assert.Equal("Good", kept.Fields[0].SelectedValue.Value);
        }
    }
}
