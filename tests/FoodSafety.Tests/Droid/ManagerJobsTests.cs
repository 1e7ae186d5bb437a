/*
 * Runs the manager-side journeys of the Android app end to end, plus one employee sign-off. Each
 * test creates a DroidApp, logs in, and acts through view-model commands and Phone gestures. It
 * then checks two things: which screen is on top, and what the server wrote to its JSON file for
 * today. The helpers share one path to that file: ServerFile finds it, ServerData parses it
 * afresh, and ServerTask and ServerTarget pick single entries out of it. The tests rely on the
 * server's seeded data, including the category order, task numbers and target names asserted
 * below.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;
using DeapExtensions.Binding.Droid.Views;
using FoodSafety.Core.Messages;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid;
using FoodSafety.Droid.Views;
using Newtonsoft.Json.Linq;
using SignaturePad;
using Xunit;
using ZXing.Mobile;

namespace FoodSafety.Tests.Droid
{
    /// <summary>
    /// The manager, target and signature jobs of the Android app (J15's sign-off, J18 to J25), run
    /// from the start against the server stand-in, acting as a user does.
    /// </summary>
    public class ManagerJobsTests
    {
        /// <summary>
        /// Eight digits, year then month then day, with no separators. This is the form the server
        /// uses for its file name and for the date fields checked below. It is recomputed on every
        /// read.
        /// </summary>
        static string Today => DateTime.Today.ToString("yyyyMMdd");

        /// <summary>Mark, the manager, logged in and working for Harbour Kitchen.</summary>
        static MainViewModel LogInAsManager(DroidApp app)
        {
            // The app connects to the server before logging in, then picks the site from the list
            // the phone shows. The cast below only holds once the main screen is the current view
            // model.
            app.ConnectTo(app.ServerUrl);
            app.LogIn("mark", "mark123");
            app.Phone.PickItem("Harbour Kitchen");
            return (MainViewModel)app.ViewModel;
        }

        /// <summary>What the server stand-in keeps: its file of the day.</summary>
        static JObject ServerData(DroidApp app) => JObject.Parse(File.ReadAllText(ServerFile(app)));

        /// <summary>
        /// The path goes up one level from the phone's data folder and then into
        /// server0/FoodSafetyServer. For a data folder X/phone, the file is
        /// X/server0/FoodSafetyServer/&lt;Today&gt;.json.
        /// </summary>
        static string ServerFile(DroidApp app) =>
            Path.Combine(Path.GetDirectoryName(app.Phone.DataFolder), "server0", "FoodSafetyServer", Today + ".json");

        /// <summary>
        /// Each entry of "tasks" wraps its task object under "task". Single throws if the number is
        /// absent or appears twice, so a wrong seed fails loudly.
        /// </summary>
        static JToken ServerTask(DroidApp app, string number) =>
            ServerData(app)["tasks"].Select(e => e["task"]).Single(t => (string)t["taskNumber"] == number);

        /// <summary>
        /// Each top-level target type is flattened together with its children, so both a type such
        /// as "Fridges" and a child such as "Freezer 2" are found by name. Every top-level entry
        /// needs a "children" array, and names must be unique across both levels.
        /// </summary>
        static JToken ServerTarget(DroidApp app, string name) =>
            ServerData(app)["targets"]["Harbour Kitchen"].SelectMany(t => new[] { t }.Concat(t["children"])).Single(t => (string)t["name"] == name);

        /// <summary>Signs the pad on the signature screen and taps Done.</summary>
        static void SignAndTapDone(DroidApp app)
        {
            // The pad is looked up on the top activity, so the signature screen must already be
            // showing when this helper is called.
            var pad = app.Phone.TopActivity.FindViewById<SignaturePadView>(Resource.Id.SignaturePadView);
            var signature = (SignatureViewModel)app.ViewModel;
            // A single stroke through three points leaves the pad non-blank. A blank pad is
            // refused, as the BlankPad test shows.
            app.Phone.Run(() => pad.AddStroke(new PointF(100, 300), new PointF(700, 100), new PointF(1500, 450)));
            app.Phone.Run(() => signature.DoneCommand.Execute(null));
        }

        /// <summary>Long-presses a task row of the Manager tab and picks "Invalidate task".</summary>
        static void InvalidateRow(DroidApp app, int group, int child)
        {
            var list = app.Phone.TopActivity.FindViewById<BindableExpandableListView>(Resource.Id.task_management_ExpandableListView);
            // The context-menu info carries the packed position of (group, child). With the J18
            // order, (1, 3) is the fourth Food task, 1009.
            app.Phone.LongPress(list, new ExpandableListView.ExpandableListContextMenuInfo(null, ExpandableListView.GetPackedPositionForChild(group, child), 0));
            app.Phone.PickContextMenuItem(Resource.Id.ts_invalid_verify);
        }

        [Fact]
        public void J15_CriticalTaskIsSignedOffByTheEmployeeAndSentWithTheSignature()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                app.LogIn("emma", "emma123");
                var tabs = ((MainViewModel)app.ViewModel).EmployeeTabViewModel;
                // The critical task is searched across all categories. Single fails if 1002 is
                // missing or listed twice.
                var critical = tabs.Categories.SelectMany(c => c.Tasks).Single(t => t.TaskNumber == "1002");
                app.Phone.Run(() => tabs.ShowTaskCommand.Execute(critical));
                var task = (EmployeeTaskViewModel)app.ViewModel;
                // Done is tapped once before any field is filled. Only the later tap, after the
                // temperature and scan fields are set, is checked to open the signature screen.
                app.Phone.Run(() => task.DoneCommand.Execute(null));
                app.Phone.Run(() => task.WrappedTaskFields[0].TaskPopupCommand.Execute(null));
                app.Phone.TypeText(app.Phone.ShowingDialog.Field, "74");
                app.Phone.PressButton("OK");
                // The code is presented before the scan command runs, so that the scan it starts
                // gets "PROBE-07". Swapping these two lines changes what is scanned.
                MobileBarcodeScanner.Present("PROBE-07");
                app.Phone.Run(() => task.WrappedTaskFields[1].ScanCheckCommand.Execute(null));

                app.Phone.Run(() => task.DoneCommand.Execute(null));
                Assert.IsType<SignatureView>(app.Phone.TopActivity);
                // The signature type tells this employee sign-off apart from the manager's
                // category sign-off in J22.
                Assert.Equal("employeeSignOff", ((SignatureViewModel)app.ViewModel).SignatureType);
                SignAndTapDone(app);

                // After signing, the app returns to the task screen rather than the main screen.
                Assert.IsType<EmployeeTaskView>(app.Phone.TopActivity);
                Assert.Equal("Done", task.DoneButtonText);
                // The raw entry is read here instead of through ServerTask, because "signature"
                // sits beside "task" and not inside it.
                var sent = ServerData(app)["tasks"].Single(e => (string)e["task"]["taskNumber"] == "1002");
                Assert.Equal(Today, (string)sent["task"]["completedDate"]);
                Assert.Equal("74", (string)sent["task"]["fields"][0]["selectedValue"]["value"]);
                // Only the prefix of the sent signature is checked, so any stroke shape passes.
                Assert.StartsWith("/9j/", (string)sent["signature"]);
            }
        }

        [Fact]
        public void J18_ManagerBrowsesTheDayByCategoryAndOpensATask()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;

                // Each category is turned into "Description: numbers" in list order. Index 1
                // (Food) and index 2 (Cleaning) are the categories the later tests use.
                Assert.Equal(new[] { "General: 1003 1010 1011", "Food: 1001 1002 1004 1009", "Cleaning: 1007 1008" },
                    manager.WrappedCategories.Select(c => c.TheCategory.Description + ": " + string.Join(" ", c.Select(t => t.TaskNumber))));
                // None of Food's four tasks has a manager signature yet, so the count reads 0/4.
                Assert.Equal("(0/4 signed off)", manager.WrappedCategories[1].TheCategory.SignedOffText);

                // Entry [1][0] is task 1001. Its screen title joins the description, the target
                // and the time with " - ".
                app.Phone.Run(() => manager.ShowTaskCommand.Execute(manager.WrappedCategories[1][0]));
                Assert.IsType<ManagerTaskView>(app.Phone.TopActivity);
                Assert.Equal("Check fridge temperatures - Fridge 1 - 06:00 am", app.Phone.TopActivity.Title);
            }
        }

        [Fact]
        public void J19_PickingAnotherDateShowsThatDaysTasks()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;
                var tomorrow = DateTime.Today.AddDays(1);

                app.Phone.Click(app.Phone.TopActivity.FindViewById<TextView>(Resource.Id.manager_title_date_selector));
                var picker = (DatePickerDialog)app.Phone.ShowingDialog;
                // Android's DatePicker counts months from zero, hence the Month - 1.
                app.Phone.Run(() => picker.DatePicker.UpdateDate(tomorrow.Year, tomorrow.Month - 1, tomorrow.Day));
                app.Phone.PressButton("OK");

                // The date text uses the same yyyyMMdd form as Today.
                Assert.Equal(tomorrow.ToString("yyyyMMdd"), manager.ManagerDateText);
                // Tomorrow holds exactly one task, 1012, so Single also proves today's tasks were
                // replaced.
                Assert.Equal("1012", manager.WrappedCategories.SelectMany(c => c).Single().TaskNumber);

                // The "<" button goes back a day.
                app.Phone.Run(() => manager.DecrementDateCommand.Execute(null));
                Assert.Equal(Today, manager.ManagerDateText);
                // Today has 9 tasks across the three categories: 3 in General, 4 in Food and 2 in
                // Cleaning, as listed in J18.
                Assert.Equal(9, manager.WrappedCategories.SelectMany(c => c).Count());
            }
        }

        [Fact]
        public void J20_ManagerReviewsATaskReadOnly()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;
                app.Phone.Run(() => manager.ShowTaskCommand.Execute(manager.WrappedCategories[1][0]));
                var review = (ManagerTaskViewModel)app.ViewModel;
                // Field 0 of task 1001 is the temperature field that J15 fills for task 1002.
                var temperature = review.WrappedTaskFields[0];

                // Nothing chosen yet: only the default entry is left, shown as "[No value]".
                Assert.Equal(new[] { "[No value]" }, temperature.TheField.Values.Select(v => v.Value));
                // For the manager, the value popup only shows the value; "Close" is its sole
                // button.
                app.Phone.Run(() => temperature.TaskPopupCommand.Execute(null));
                var value = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("[No value]", value.Message);
                Assert.Equal(new[] { "Close" }, value.Buttons.Select(b => b.Text));
                app.Phone.PressButton("Close");

                app.Phone.Run(() => temperature.CommentCommand.Execute(null));
                var comment = (AlertDialog)app.Phone.ShowingDialog;
                // The comment field is shown disabled, so the manager cannot edit the employee's
                // comment from here.
                Assert.False(comment.Field.Enabled);
                Assert.Equal(new[] { "Close" }, comment.Buttons.Select(b => b.Text));
            }
        }

        [Fact]
        public void J21_ManagerCommentIsWrittenThenSentWhenTheReviewIsDone()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;
                app.Phone.Run(() => manager.ShowTaskCommand.Execute(manager.WrappedCategories[1][0]));
                var review = (ManagerTaskViewModel)app.ViewModel;

                // The manager comment is opened from the options menu, not from a field.
                app.Phone.PickMenuItem(Resource.Id.view_comments_menu);
                var dialog = app.Phone.ShowingDialog;
                Assert.Equal("Task Comment", dialog.Title);
                app.Phone.TypeText(dialog.FindViewById<EditText>(Resource.Id.textView_manager_comment_mainView), "Door seal is worn");
                app.Phone.Click(dialog.FindViewById<Button>(Resource.Id.commentOk_mainView));
                // Once a comment is saved, the menu offers the "filled" comment item. FindItem
                // returns non-null only if that item is present.
                Assert.NotNull(app.Phone.TopActivity.OptionsMenu.FindItem(Resource.Id.view_comments_menu_filled));

                // The server is checked only after Done, which is when the comment is sent.
                app.Phone.Run(() => review.DoneCommand.Execute(null));
                Assert.IsType<MainView>(app.Phone.TopActivity);
                Assert.Equal("Door seal is worn", (string)ServerTask(app, "1001")["managerComment"]);
            }
        }

        [Fact]
        public void ManagerCommentDoneOfflineIsKeptThenSentOnRefresh()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;
                app.Phone.Run(() => manager.ShowTaskCommand.Execute(manager.WrappedCategories[1][0]));
                var review = (ManagerTaskViewModel)app.ViewModel;
                app.Phone.NetworkConnected = false;
                // The comment is set straight on the task rather than through the dialog. Both
                // steps run in one Run, so Done sees the new comment.
                app.Phone.Run(() => { review.Task.ManagerComment = "Door seal is worn"; review.DoneCommand.Execute(null); });
                Assert.Equal("Connection problem", app.Phone.ShowingDialog.Title);
                // The two Back presses close the dialog and then the task screen, so that refresh
                // is picked from the main screen.
                app.Phone.PressBack();
                app.Phone.PressBack();

                app.Phone.NetworkConnected = true;
                // Refresh, back online, sends the comment that was kept from the failed Done.
                app.Phone.PickMenuItem(Resource.Id.action_refresh);
                Assert.Equal("Door seal is worn", (string)ServerTask(app, "1001")["managerComment"]);
            }
        }

        [Fact]
        public void J22_ManagerSignsOffACategoryOnTheSignaturePad()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;

                // Signing a category starts from the category's own command, with no task opened.
                app.Phone.Run(() => manager.WrappedCategories[1].ManagerSignCommand.Execute(null));
                Assert.IsType<SignatureView>(app.Phone.TopActivity);
                SignAndTapDone(app);

                Assert.IsType<MainView>(app.Phone.TopActivity);
                Assert.Equal("Signature captured successfully", app.Phone.LastToast);
                var food = manager.WrappedCategories[1].TheCategory;
                Assert.True(food.ManagerSigned);
                // All four Food tasks now count as signed, and the server flags each one of them.
                Assert.Equal("(4/4 signed off)", food.SignedOffText);
                Assert.All(new[] { "1001", "1002", "1004", "1009" }, n => Assert.True((bool)ServerTask(app, n)["managerSigned"]));
                // A category sign-off is stored once, in "signOffs", rather than per task. Single
                // proves there is exactly one.
                var signOff = ServerData(app)["signOffs"].Single();
                Assert.Equal("102", (string)signOff["categoryCode"]);
                Assert.Equal(Today, (string)signOff["date"]);
                Assert.StartsWith("/9j/", (string)signOff["signature"]);
            }
        }

        [Fact]
        public void BlankPadKeepsTheSignatureScreenOpenThenTheSignatureIsSentOnce()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;
                // This uses the Cleaning category, index 2.
                app.Phone.Run(() => manager.WrappedCategories[2].ManagerSignCommand.Execute(null));
                var signature = (SignatureViewModel)app.ViewModel;

                // Done on an empty pad raises the "Signature required" dialog and leaves the pad
                // open.
                app.Phone.Run(() => signature.DoneCommand.Execute(null));
                Assert.Equal("Signature required", app.Phone.ShowingDialog.Title);
                app.Phone.PressButton("Okay");
                Assert.IsType<SignatureView>(app.Phone.TopActivity);

                // Done tapped twice: the second tap comes while the first send is under way.
                var pad = app.Phone.TopActivity.FindViewById<SignaturePadView>(Resource.Id.SignaturePadView);
                // A two-point stroke is enough to make the pad non-blank.
                app.Phone.Run(() => pad.AddStroke(new PointF(100, 300), new PointF(700, 100)));
                // Both taps run in one Run, so the second arrives while the first send is still
                // under way. Single on "signOffs" below proves only one was stored.
                app.Phone.Run(() => { signature.DoneCommand.Execute(null); signature.DoneCommand.Execute(null); });
                Assert.IsType<MainView>(app.Phone.TopActivity);
                Assert.StartsWith("/9j/", (string)ServerData(app)["signOffs"].Single()["signature"]);
            }
        }

        [Fact]
        public void J23_ManagerInvalidatesAnOpenTaskWithReasonTargetAndSignature()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;

                // 1004 is in progress.
                InvalidateRow(app, 1, 2);
                // Row (1, 2) is task 1004, which is in progress. It is refused with a toast, and
                // no screen opens.
                Assert.Equal("Can only invalidate Open status tasks", app.Phone.LastToast);
                Assert.IsType<MainView>(app.Phone.TopActivity);

                // 1009 is open: the shut-down question comes over the reason, then the pad.
                InvalidateRow(app, 1, 3);
                // For an open task, the signature screen opens at once, with the shut-down
                // question shown over it.
                Assert.IsType<SignatureView>(app.Phone.TopActivity);
                Assert.Equal("Shut down Dry store as well?", ((AlertDialog)app.Phone.ShowingDialog).Message);
                // Answering "Yes" also takes the task's target, Dry store, out of use, as checked
                // against the server below.
                app.Phone.PressButton("Yes");
                Assert.Equal("Reason for invalidating Delivery inspection", app.Phone.ShowingDialog.Title);
                app.Phone.TypeText(app.Phone.ShowingDialog.Field, "Delivery refused");
                app.Phone.PressButton("OK");
                SignAndTapDone(app);

                Assert.IsType<MainView>(app.Phone.TopActivity);
                var invalidated = ServerTask(app, "1009");
                Assert.True((bool)invalidated["isInvalid"]);
                Assert.Equal("Delivery refused", (string)invalidated["comment"]);
                // ServerTarget searches both levels, so the child target Dry store is found by
                // name.
                Assert.True((bool)ServerTarget(app, "Dry store")["inactive"]);

                app.Phone.PickMenuItem(Resource.Id.action_refresh);
                // The row is read after the refresh, so it reflects the reloaded task.
                var row = manager.WrappedCategories[1][3];
                Assert.Equal(MvxColors.DarkGray, row.BackgroundColor);
                Assert.Contains("Invalidated", row.CreateCompleteText);
            }
        }

        [Fact]
        public void J24_TargetTypeIsTakenOutOfUseAndBack()
        {
            using (var app = new DroidApp())
            {
                var targets = LogInAsManager(app).TargetTabViewModel;
                // The TabHost id comes from the Android framework resources, not from the app's
                // own Resource class.
                var tabHost = app.Phone.TopActivity.FindViewById<TabHost>(Android.Resource.Id.TabHost);
                // Clicking the first tab of the widget shows the target list used below.
                app.Phone.Click(tabHost.TabWidget.GetChildAt(0));
                var list = app.Phone.TopActivity.FindViewById<BindableExpandableListView>(Resource.Id.target_tab_list);
                Assert.Equal(new[] { "Fridges", "Freezers", "Rooms" }, targets.WrappedTargetType.Select(t => t.TargetType.Name));
                var fridges = targets.WrappedTargetType[0];
                // The group is expanded first, so that its collapse can be observed.
                app.Phone.Run(() => list.ExpandGroup(0));

                // The switch's binding flips Inactive, then runs the command.
                app.Phone.Run(() => { fridges.TargetType.Inactive = true; fridges.TargetTypeInvertActivity.Execute(null); });
                // An inactive type is collapsed, and a further ExpandGroup leaves it collapsed.
                Assert.True((bool)ServerTarget(app, "Fridges")["inactive"]);
                Assert.False(list.IsGroupExpanded(0));
                app.Phone.Run(() => list.ExpandGroup(0));
                Assert.False(list.IsGroupExpanded(0));

                app.Phone.Run(() => { fridges.TargetType.Inactive = false; fridges.TargetTypeInvertActivity.Execute(null); });
                Assert.False((bool)ServerTarget(app, "Fridges")["inactive"]);
                // The switch stays where the binding put it only when the server accepts the
                // change.
                Assert.False(fridges.TargetType.Inactive);

                // A switch-off reply handled on a worker thread collapses the group on the UI thread.
                app.Phone.Run(() => list.ExpandGroup(0));
                // The message is published directly through the messenger, with the view model and
                // group index 0. WaitIdle lets the UI thread handle it before the check.
                Mvx.Resolve<IMvxMessenger>().Publish(new SwitchToInactive(targets, 0));
                app.Phone.WaitIdle();
                Assert.False(list.IsGroupExpanded(0));
            }
        }

        [Fact]
        public void J25_SingleTargetIsTakenOutOfUseAndBack()
        {
            using (var app = new DroidApp())
            {
                var targets = LogInAsManager(app).TargetTabViewModel;
                app.Phone.Click(app.Phone.TopActivity.FindViewById<TabHost>(Android.Resource.Id.TabHost).TabWidget.GetChildAt(0));
                // Entry [1][1] is the second target under Freezers.
                var freezer = targets.WrappedTargetType[1][1];
                Assert.Equal("Freezer 2", freezer.TheField.Name);

                app.Phone.Run(() => { freezer.TheField.Inactive = true; freezer.TargetInvertActivity.Execute(null); });
                Assert.True((bool)ServerTarget(app, "Freezer 2")["inactive"]);
                // A change the server accepts keeps the new Inactive value; the refusal test shows
                // the opposite case.
                Assert.True(freezer.TheField.Inactive);

                app.Phone.Run(() => { freezer.TheField.Inactive = false; freezer.TargetInvertActivity.Execute(null); });
                Assert.False((bool)ServerTarget(app, "Freezer 2")["inactive"]);
            }
        }

        [Fact]
        public void CategorySignOffWaitsForTheNetworkThenSkipsTasksAlreadySigned()
        {
            using (var app = new DroidApp())
            {
                var manager = LogInAsManager(app).ManagerTabViewModel;
                var cleaning = manager.WrappedCategories[2];
                // The signed-off count is visible while the category is not fully signed.
                Assert.True(cleaning.TheCategory.SignedOffTextVisible);

                // Offline, Done keeps the pad up and sends nothing; the user can tap Done again.
                app.Phone.Run(() => cleaning.ManagerSignCommand.Execute(null));
                // The network is cut after the pad opens but before Done, so only the send fails.
                app.Phone.NetworkConnected = false;
                SignAndTapDone(app);
                Assert.IsType<SignatureView>(app.Phone.TopActivity);
                Assert.Equal("Connection problem", app.Phone.ShowingDialog.Title);
                app.Phone.PressBack();
                // Nothing reached the server, so "signOffs" is still empty.
                Assert.Empty(ServerData(app)["signOffs"]);
                app.Phone.NetworkConnected = true;
                // Done is tapped again on the same pad. The stroke from before is still on it, now
                // online.
                app.Phone.Run(() => ((SignatureViewModel)app.ViewModel).DoneCommand.Execute(null));

                // The category wrapper is read again after the sign-off, so the checks use the
                // current entry.
                cleaning = manager.WrappedCategories[2];
                Assert.Equal("(2/2 signed off)", cleaning.TheCategory.SignedOffText);
                // Once every task is signed, the count text is hidden.
                Assert.False(cleaning.TheCategory.SignedOffTextVisible);
                // The signing time is kept so the repeat sign-off below can be shown to leave it
                // unchanged.
                var signedWhen = (string)ServerTask(app, "1007")["managerSignedWhen"];

                // Signed again: the tasks already signed are left out, so the server records nothing new.
                app.Phone.Run(() => cleaning.ManagerSignCommand.Execute(null));
                SignAndTapDone(app);
                Assert.Equal("Signature captured successfully", app.Phone.LastToast);
                // The repeat still shows the success toast, yet "signOffs" keeps a single entry
                // and 1007 keeps its first signing time.
                Assert.Single(ServerData(app)["signOffs"]);
                Assert.Equal(signedWhen, (string)ServerTask(app, "1007")["managerSignedWhen"]);
            }
        }

        [Fact]
        public void TargetSwitchRefusalsFlipTheSwitchBack()
        {
            using (var app = new DroidApp())
            {
                var targets = LogInAsManager(app).TargetTabViewModel;
                app.Phone.Click(app.Phone.TopActivity.FindViewById<TabHost>(Android.Resource.Id.TabHost).TabWidget.GetChildAt(0));
                var fridges = targets.WrappedTargetType[0];

                // The server no longer knows "Fridges": its data was changed and it was restarted.
                app.StopFirstServer();
                var data = ServerData(app);
                data["targets"]["Harbour Kitchen"][0]["name"] = "Chillers";
                File.WriteAllText(ServerFile(app), data.ToString());
                // The restarted server is given the folder two levels above the file, X/server0
                // for X/server0/FoodSafetyServer/<Today>.json. The using disposes it when the test
                // ends.
                using (FoodSafetyServer.Program.Start(app.ServerUrl, Path.GetDirectoryName(Path.GetDirectoryName(ServerFile(app)))))
                {
                    app.Phone.Run(() => { fridges.TargetType.Inactive = true; fridges.TargetTypeInvertActivity.Execute(null); });
                    // The server refuses the change, so Inactive is set back to false, with the
                    // failure toast shown.
                    Assert.False(fridges.TargetType.Inactive);
                    Assert.Equal("Failed to submit changes to server, switching back.", app.Phone.LastToast);

                    // Without a network a single target flips back too, with the connection toast only.
                    var freezer = targets.WrappedTargetType[1][0];
                    // Going offline means this change is refused by the app before it reaches the
                    // server.
                    app.Phone.NetworkConnected = false;
                    app.Phone.Run(() => { freezer.TheField.Inactive = true; freezer.TargetInvertActivity.Execute(null); });
                    Assert.False(freezer.TheField.Inactive);
                    Assert.Equal("This action requires an active internet connection.", app.Phone.LastToast);
                    // The server still has Freezer 1 in use, so nothing was sent.
                    Assert.False((bool)ServerTarget(app, "Freezer 1")["inactive"]);
                }
            }
        }
    }
}
