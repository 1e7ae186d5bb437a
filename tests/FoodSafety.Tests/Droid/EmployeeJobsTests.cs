using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Android.App;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using FoodSafety.Core.Services;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid;
using FoodSafety.Droid.Views;
using FoodSafety.Droid.Views.Dialogs;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;
using ZXing.Mobile;

namespace FoodSafety.Tests.Droid
{
    /// <summary>
    /// The employee's jobs of the Android app (J5, J7, J9 to J17 for a non-critical task, J27),
    /// run from the start against the server stand-in, acting as a user does; then the branches
    /// they rest on (step requirements, the offline queue, claims).
    /// </summary>
    public class EmployeeJobsTests
    {
        /// <summary>
        /// Today's date as yyyyMMdd. It names the server's file for the day and matches the form of
        /// a task's StartedDate.
        /// </summary>
        static string Today => DateTime.Today.ToString("yyyyMMdd");

        /// <summary>Emma, an employee of Harbour Kitchen, logged in on the Assigned tab.</summary>
        static MainViewModel LogInAsEmma(DroidApp app)
        {
            app.ConnectTo(app.ServerUrl);
            app.LogIn("emma", "emma123");
            // The cast fails the test unless logging in ended on the main screen.
            return (MainViewModel)app.ViewModel;
        }

        /// <summary>Taps a task row of the Assigned tab (what the list's ItemClick binding runs).</summary>
        static EmployeeTaskViewModel OpenTask(DroidApp app, string number)
        {
            var tab = ((MainViewModel)app.ViewModel).EmployeeTabViewModel;
            // Single throws if the number is missing from every category or appears more than
            // once, so a wrong task number fails the test here.
            var task = tab.Categories.SelectMany(c => c.Tasks).Single(t => t.TaskNumber == number);
            app.Phone.Run(() => tab.ShowTaskCommand.Execute(task));
            // The view model is read after the tap has run, so the cast fails unless the tap
            // opened the check screen for this task.
            return (EmployeeTaskViewModel)app.ViewModel;
        }

        /// <summary>Taps what runs a bound command (a button, a row).</summary>
        static void Tap(DroidApp app, ICommand command) => app.Phone.Run(() => command.Execute(null));

        /// <summary>Taps a step's value and picks an entry of the list it offers.</summary>
        static void PickValue(DroidApp app, EmployeeTaskViewModel check, int step, string value)
        {
            // The step index is a position in WrappedTaskFields. PickItem chooses an entry of the
            // list dialog that opens, by its text.
            Tap(app, check.WrappedTaskFields[step].TaskPopupCommand);
            app.Phone.PickItem(value);
        }

        /// <summary>Taps a step's value, types the text and presses OK.</summary>
        static void TypeValue(DroidApp app, EmployeeTaskViewModel check, int step, string text)
        {
            Tap(app, check.WrappedTaskFields[step].TaskPopupCommand);
            // The dialog's Field is its text entry. OK accepts what was typed into it.
            app.Phone.TypeText(app.Phone.ShowingDialog.Field, text);
            app.Phone.PressButton("OK");
        }

        static void TapTab(DroidApp app, string label)
        {
            // Finds the tab host by Android's own TabHost id, then clicks the single tab whose
            // label matches. An unknown or repeated label fails the test.
            var tabs = app.Phone.TopActivity.FindViewById<TabHost>(Android.Resource.Id.TabHost).TabWidget;
            app.Phone.Click(Enumerable.Range(0, tabs.ChildCount).Select(tabs.GetChildAt).Single(t => ((TextView)t).Text == label));
        }

        /// <summary>
        /// Gives null when no dialog is showing.
        /// </summary>
        static string ShowingTitle(DroidApp app) => app.Phone.ShowingDialog?.Title;

        /// <summary>
        /// Resolved from the IoC container on every use, so it always reads the store of the app
        /// that is running at the time.
        /// </summary>
        static IDataService Store => Mvx.Resolve<IDataService>();

        /// <summary>Lets the UI run until the condition holds (work the app does not await).</summary>
        static void Until(DroidApp app, Func<bool> condition)
        {
            // Checks every 50 ms and lets the phone go idle between checks. The test fails once
            // 10000 ms, that is 200 rounds, have passed without the condition holding.
            for (int waited = 0; !condition(); waited += 50)
            {
                Assert.True(waited < 10000, "The app did not get there in time");
                Thread.Sleep(50);
                app.Phone.WaitIdle();
            }
        }

        /// <summary>What the server stand-in keeps of a task: its file of the day.</summary>
        static JToken ServerTask(DroidApp app, string number) =>
            JObject.Parse(File.ReadAllText(Path.Combine(ServerFolder(app), "FoodSafetyServer", Today + ".json")))["tasks"]
                .Single(e => (string)e["task"]["taskNumber"] == number);

        /// <summary>
        /// The first server's folder sits next to the phone's data folder, under the name server0.
        /// </summary>
        static string ServerFolder(DroidApp app) => Path.Combine(Path.GetDirectoryName(app.Phone.DataFolder), "server0");

        /// <summary>The first server comes back on its address with what it kept.</summary>
        static WebApplication RestartFirstServer(DroidApp app) => FoodSafetyServer.Program.Start(app.ServerUrl, ServerFolder(app));

        static void Stop(WebApplication server)
        {
            // Stops the server and then disposes it, waiting on each step, so that the server is
            // down before the test goes on or ends.
            server.StopAsync().Wait();
            server.DisposeAsync().AsTask().Wait();
        }

        /// <summary>Another phone's request to the server (e.g. a colleague claiming a task).</summary>
        static string OtherPhone(DroidApp app, string json)
        {
            // The relaxed JSON, with single quotes and unquoted names, is parsed and written back
            // out as standard JSON before posting. The call blocks until the server's reply body
            // has arrived.
            using (var client = new HttpClient())
                return client.PostAsync(app.ServerUrl, new StringContent(JObject.Parse(json).ToString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Walks the view tree depth first and collects the text of every TextView in layout order.
        /// Other views that have no children add nothing.
        /// </summary>
        static IEnumerable<string> Texts(View view) =>
            view is ViewGroup group
                ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Texts(group.GetChildAt(i)))
                : view is TextView text ? new[] { text.Text } : new string[0];

        [Fact]
        public void J5_RefreshReloadsTheTabsFromTheServer()
        {
            using (var app = new DroidApp())
            {
                var main = LogInAsEmma(app);
                var screen = new StringWriter();
                app.Phone.Output = screen;
                Assert.Contains("1007", main.OpenTabViewModel.Categories.SelectMany(c => c.Tasks).Select(t => t.TaskNumber));

                // Another phone assigns task 1007 to employee E101, so the next refresh has to
                // drop 1007 from Emma's Open tab.
                OtherPhone(app, "{command:'assignTask', appId:'FOODSAFETY', employee:'E101', changes:{company:'Harbour Kitchen', taskNumber:'1007'}}");
                app.Phone.PickMenuItem(Resource.Id.action_refresh);

                // The screen output shows that the loading dialog appeared during the refresh; by
                // the next assertion it has already closed.
                Assert.Contains("[dialog] Loading: Retrieving tasks...", screen.ToString());
                Assert.Null(app.Phone.ShowingDialog);
                Assert.Equal(new[] { "1008", "1009", "1011" }, main.OpenTabViewModel.Categories.SelectMany(c => c.Tasks).Select(t => t.TaskNumber).OrderBy(n => n));
                // Sorted by number, the reloaded tasks are 1008, 1009 and 1011. The wrapped
                // categories list the same tasks as 1011, 1009, 1008.
                Assert.Equal(new[] { "1011", "1009", "1008" }, main.OpenTabViewModel.WrappedCategories.SelectMany(c => c.OpenTasks).Select(t => t.TheTask.TaskNumber));
            }
        }

        [Fact]
        public void J5_EditsMadeWhileOfflineAreStoredThenSentWhenTheNetworkIsBack()
        {
            using (var app = new DroidApp())
            {
                var main = LogInAsEmma(app);
                var check = OpenTask(app, "1001");
                // The first Done starts the task. Only then do the steps accept values.
                Tap(app, check.DoneCommand);
                PickValue(app, check, 0, "0-3 C");
                TypeValue(app, check, 1, "3.5");

                // The phone still has its Wi-Fi, but the server no longer answers: the completed
                // task is kept on the phone as changed.
                app.StopFirstServer();
                // This Done tries to complete the task while the server is down. The task is
                // refused online but stored, and the button changes to Done.
                Tap(app, check.DoneCommand);
                Assert.Equal("Connection problem", ShowingTitle(app));
                Assert.Equal("Done", check.DoneButtonText);
                var queued = Store.ModifiedTasks().Single();
                Assert.Equal("1001", queued.TaskNumber);
                Assert.True(queued.Completed);
                // The stored copy keeps the completed state and the typed value of the second
                // step, ready to be sent later.
                Assert.Equal("3.5", queued.Fields[1].SelectedValue.Value);
                app.Phone.PressBack();
                // The task is already completed, so Done now only closes the check and returns to
                // the main screen.
                Tap(app, check.DoneCommand);
                Assert.IsType<MainView>(app.Phone.TopActivity);

                var server = RestartFirstServer(app);
                try
                {
                    // With the network off a refresh sends nothing.
                    app.Phone.NetworkConnected = false;
                    app.Phone.PickMenuItem(Resource.Id.action_refresh);
                    Assert.Equal("Connection problem", ShowingTitle(app));
                    Assert.Null((string)ServerTask(app, "1001")["task"]["completedTime"]);
                    app.Phone.PressBack();

                    // Back on the network, the refresh logs in again and sends the stored change.
                    app.Phone.NetworkConnected = true;
                    app.Phone.PickMenuItem(Resource.Id.action_refresh);
                    // The stored change is sent in the background after the refresh, so the test
                    // waits until the task is completed in the store, no longer marked as
                    // modified, and no dialog is left open.
                    Until(app, () => Store.TaskMatching("1001")?.Completed == true && !Store.TaskIsModified("1001") && app.Phone.ShowingDialog == null);

                    var sent = ServerTask(app, "1001")["task"];
                    // The server gets the completion time stored while offline, not a new time
                    // taken when the change was sent.
                    Assert.Equal(queued.CompletedTime, (string)sent["completedTime"]);
                    Assert.Equal(new[] { "0-3 C", "3.5" }, sent["fields"].Select(f => (string)f["selectedValue"]["value"]));
                    Assert.True(main.EmployeeTabViewModel.Categories.SelectMany(c => c.Tasks).Single(t => t.TaskNumber == "1001").Completed);
                }
                finally
                {
                    Stop(server);
                }
            }
        }

        [Fact]
        public void J7_ColourKeyNamesEachTaskStatus()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);

                app.Phone.PickMenuItem(Resource.Id.action_colorkey);

                var key = app.Phone.ShowingDialog;
                Assert.Equal("Color key", key.Title);
                // The key lists six statuses, in this order, each one as a text view in the
                // dialog's content.
                Assert.Equal(new[] { "In progress", "In progress, report missing", "Completed", "Missed", "Corrective", "Invalid" }, Texts(key.ContentView));
                app.Phone.PressBack();
                Assert.Null(app.Phone.ShowingDialog);
            }
        }

        [Fact]
        public void J9_TappingAnAssignedTaskOpensItsCheck()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);

                var check = OpenTask(app, "1001");

                Assert.IsType<EmployeeTaskView>(app.Phone.TopActivity);
                // The title joins three parts with " - ", the last being a time in the form
                // ParseTime gives.
                Assert.Equal("Check fridge temperatures - Fridge 1 - 06:00 am", app.Phone.TopActivity.Title);
                Assert.Equal(new[] { "Fridge 1 temperature", "Probe reading (C)" }, check.WrappedTaskFields.Select(f => f.TheField.Description));
                // A task that has not been started offers Start.
                Assert.Equal("Start", check.DoneButtonText);
            }
        }

        [Fact]
        public void J10_StartDirectlyOrByScanningTheTargetBarcode()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);
                var check = OpenTask(app, "1001");
                Tap(app, check.DoneCommand);
                Assert.Equal("Complete", check.DoneButtonText);
                // Task 1001 needs no scan, so Start starts it at once and stamps today's date.
                Assert.Equal(Today, check.Task.StartedDate);
                app.Phone.PressBack();

                check = OpenTask(app, "1003");
                // Task 1003 has to be started by scanning its target barcode. A wrong code gives a
                // toast and leaves the task unstarted.
                MobileBarcodeScanner.Present("COLDROOM-02");
                Tap(app, check.DoneCommand);
                Assert.Equal("Wrong QR code scanned. Please retry scanning.", app.Phone.LastToast);
                Assert.Equal("Start", check.DoneButtonText);

                // The right code with surrounding spaces is still accepted.
                MobileBarcodeScanner.Present(" COLDROOM-01 ");
                Tap(app, check.DoneCommand);
                Assert.Equal("Complete", check.DoneButtonText);
                Assert.True(check.Task.Started);
            }
        }

        [Fact]
        public void J11_StepValuesArePickedFromTheListOrTyped()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);
                var check = OpenTask(app, "1001");
                Tap(app, check.WrappedTaskFields[0].TaskPopupCommand);
                // Before the task is started, tapping a step's value opens nothing.
                Assert.Null(app.Phone.ShowingDialog);
                Tap(app, check.DoneCommand);

                Tap(app, check.WrappedTaskFields[0].TaskPopupCommand);
                var list = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("Fridge 1 temperature", list.Title);
                // The list offers exactly the step's three choices, under the step's description
                // as its title.
                Assert.Equal(new[] { "0-3 C", "4-5 C", "Above 5 C" }, list.Items);
                app.Phone.PickItem("4-5 C");
                Assert.Equal("4-5 C", check.Fields[0].SelectedValue.Value);

                // A typed value is cut to the length the server allows (30 for Emma).
                TypeValue(app, check, 1, "3.5 measured at the back of the top shelf");
                Assert.Equal("3.5 measured at the back of th", check.Fields[1].SelectedValue.Value);
                Tap(app, check.WrappedTaskFields[1].TaskPopupCommand);
                // Reopening the step shows the shortened value in the field; Cancel leaves the
                // value as it was.
                Assert.Equal("3.5 measured at the back of th", app.Phone.ShowingDialog.Field.Text);
                app.Phone.PressButton("Cancel");
            }
        }

        [Fact]
        public void J12_AStepCommentIsWrittenInTheCommentDialog()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);
                var check = OpenTask(app, "1001");
                Tap(app, check.DoneCommand);

                Tap(app, check.WrappedTaskFields[1].CommentCommand);
                // The comment dialog is titled with the step's description. Pressing OK stores the
                // text on the field and marks the task as having comments.
                Assert.Equal("Probe reading (C)", ShowingTitle(app));
                app.Phone.TypeText(app.Phone.ShowingDialog.Field, "Probe cleaned first");
                app.Phone.PressButton("OK");

                Assert.Equal("Probe cleaned first", check.Fields[1].Comment);
                Assert.True(check.Task.HasComments);
            }
        }

        [Fact]
        public void J13_AScannableStepIsCheckedByScanningItsTag()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);
                var check = OpenTask(app, "1002");
                var step = check.WrappedTaskFields[1];
                // A step that is not scannable has no scan command at all, not a disabled one.
                Assert.Null(check.WrappedTaskFields[0].ScanCheckCommand);
                Tap(app, check.DoneCommand);

                MobileBarcodeScanner.Present("PROBE-08");
                Tap(app, step.ScanCheckCommand);
                Assert.Equal("Wrong QR code scanned. Please retry scanning.", app.Phone.LastToast);
                // After a wrong tag the toast appears and the step still fails its requirements;
                // only the right tag marks it as scanned.
                Assert.False(step.TheField.PassesRequirements());

                MobileBarcodeScanner.Present("PROBE-07");
                Tap(app, step.ScanCheckCommand);
                Assert.True(step.TheField.Scanned);
                Assert.True(step.TheField.PassesRequirements());
            }
        }

        [Fact]
        public void J14_TheTaskCommentNeedsAStartedTaskThenOpensTheCommentDialog()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);
                var check = OpenTask(app, "1001");
                app.Phone.PickMenuItem(Resource.Id.action_settings_employee);
                // Before the task has been started, the comment menu item only shows a toast.
                Assert.Equal("Start task before making comments", app.Phone.LastToast);
                Tap(app, check.DoneCommand);

                app.Phone.PickMenuItem(Resource.Id.action_settings_employee);
                var dialog = app.Phone.ShowingDialog;
                Assert.Equal("Task Comment", dialog.Title);
                // The manager's comment section is hidden for an employee.
                Assert.Equal(ViewStates.Gone, dialog.ContentView.FindViewById<LinearLayout>(Resource.Id.linearLayout_manager_comment_mainView).Visibility);
                app.Phone.TypeText(dialog.ContentView.FindViewById<EditText>(Resource.Id.textView_comment_mainView), "Door left ajar");
                app.Phone.Click(dialog.ContentView.FindViewById<Button>(Resource.Id.commentOk_mainView));

                Assert.Null(app.Phone.ShowingDialog);
                Assert.Equal("Door left ajar", check.Task.Comment);
                // With a comment the menu offers "Comments", which reopens it.
                Assert.Equal("Comments", app.Phone.TopActivity.OptionsMenu.GetItem(0).Title);
                // Once a comment exists, the menu item has the manager id and is titled Comments.
                app.Phone.PickMenuItem(Resource.Id.action_settings_manager);
                Assert.Equal("Door left ajar", app.Phone.ShowingDialog.ContentView.FindViewById<EditText>(Resource.Id.textView_comment_mainView).Text);

                // Rotated, Android recreates the dialog's fragment through its empty constructor.
                app.Phone.PressBack();
                // A fragment built through the empty constructor carries no task, and showing it
                // puts up no dialog, as the Null check confirms.
                app.Phone.Run(() => new CommentFragment().Show(app.Phone.TopActivity.FragmentManager, CommentFragment.TAG));
                Assert.Null(app.Phone.ShowingDialog);
            }
        }

        [Fact]
        public void ACheckOpenedAfterItsTaskLeftTheListShowsNoMenu()
        {
            using (var app = new DroidApp())
            {
                var tab = LogInAsEmma(app).EmployeeTabViewModel;
                var food = tab.Categories.Single(c => c.HasTask("1001"));

                // A reload drops the task between the tap and the check opening.
                app.Phone.Run(() => { tab.ShowTaskCommand.Execute(food.Tasks.Single(t => t.TaskNumber == "1001")); food.Tasks.Clear(); });

                Assert.IsType<EmployeeTaskView>(app.Phone.TopActivity);
                // The menu size is read on the phone's UI thread through Run; a check opened for a
                // task no longer in the list has no menu items.
                Assert.Equal(0, app.Phone.Run(() => app.Phone.TopActivity.OptionsMenu.Size()));
            }
        }

        [Fact]
        public void J15_CompleteIsRefusedUntilTheStepsPassAndWhileOfflineThenSent()
        {
            using (var app = new DroidApp())
            {
                var main = LogInAsEmma(app);
                var check = OpenTask(app, "1001");
                Tap(app, check.DoneCommand);
                TypeValue(app, check, 1, "3.5");

                // The drop-down still reads "Please Select".
                Tap(app, check.DoneCommand);
                Assert.Equal("Complete", check.DoneButtonText);
                Assert.False(check.Task.Completed);
                // The refused completion leaves the task uncompleted and the button on Complete,
                // but it records that a completion was attempted.
                Assert.True(check.CompleteAttempted);

                PickValue(app, check, 0, "0-3 C");
                // With no network, the completion is refused and nothing is stored as modified.
                // This differs from the server simply not answering in the J5 offline test, where
                // the task is stored.
                app.Phone.NetworkConnected = false;
                Tap(app, check.DoneCommand);
                Assert.Equal("Connection problem", ShowingTitle(app));
                Assert.False(check.Task.Completed);
                Assert.Empty(Store.ModifiedTasks());
                app.Phone.PressBack();

                app.Phone.NetworkConnected = true;
                Tap(app, check.DoneCommand);

                // Once the network is back, Done completes the task, sends it, and returns to the
                // main screen.
                Assert.IsType<MainView>(app.Phone.TopActivity);
                var sent = ServerTask(app, "1001")["task"];
                Assert.Equal(check.Task.CompletedTime, (string)sent["completedTime"]);
                Assert.Equal(new[] { "0-3 C", "3.5" }, sent["fields"].Select(f => (string)f["selectedValue"]["value"]));
                Assert.True(main.EmployeeTabViewModel.Categories.SelectMany(c => c.Tasks).Single(t => t.TaskNumber == "1001").Completed);
            }
        }

        [Fact]
        public void J16_DoneClosesACompletedTask()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                app.LogIn("sam", "sam123");
                // Sam's login ends on a list of companies, and Harbour Kitchen is picked from it.
                app.Phone.PickItem("Harbour Kitchen");
                var check = OpenTask(app, "1010");
                // Task 1010 is already completed, so its button offers Done rather than Start.
                Assert.Equal("Done", check.DoneButtonText);

                Tap(app, check.DoneCommand);

                Assert.IsType<MainView>(app.Phone.TopActivity);
            }
        }

        [Fact]
        public void J17_ClaimingAnOpenTaskMovesItToTheAssignedTab()
        {
            using (var app = new DroidApp())
            {
                var main = LogInAsEmma(app);
                TapTab(app, "Open Tab");
                var claim = main.OpenTabViewModel.WrappedCategories.SelectMany(c => c.OpenTasks).Single(t => t.TheTask.TaskNumber == "1008");

                Tap(app, claim.AssignCommand);

                Assert.Equal(new[] { "1007" }, main.OpenTabViewModel.WrappedCategories.Single(c => c.Description == "Cleaning").OpenTasks.Select(t => t.TheTask.TaskNumber));
                // The claimed task moves into category 103 on the Assigned tab, task 1007 stays
                // open under Cleaning, and the server records the claim under employee E100.
                Assert.Equal(new[] { "1008" }, main.EmployeeTabViewModel.Categories.Single(c => c.Code == "103").Tasks.Select(t => t.TaskNumber));
                Assert.True(Store.HasTask("1008"));
                Assert.Equal("E100", (string)ServerTask(app, "1008")["assignee"]);
            }
        }

        [Fact]
        public void J27_ConnectionErrorsShowOnTheScreenInFront()
        {
            using (var app = new DroidApp())
            {
                var main = LogInAsEmma(app);
                app.Phone.NetworkConnected = false;

                app.Phone.PickMenuItem(Resource.Id.action_refresh);
                Assert.Equal("Connection problem", ShowingTitle(app));
                Assert.Equal("Unable to contact the server", ((AlertDialog)app.Phone.ShowingDialog).Message);
                app.Phone.PressBack();

                // The Open tab shows only claim refusals: the main screen shows the connection problem.
                TapTab(app, "Open Tab");
                // Claiming while offline puts the connection dialog over the main screen, and all
                // four open tasks stay in the list.
                Tap(app, main.OpenTabViewModel.WrappedCategories[0].OpenTasks[0].AssignCommand);
                Assert.Equal("Connection problem", ShowingTitle(app));
                Assert.IsType<MainView>(app.Phone.TopActivity);
                Assert.Equal(4, main.OpenTabViewModel.WrappedCategories.SelectMany(c => c.OpenTasks).Count());
            }
        }

        [Fact]
        public void RequiredStepsNeedARealValueOptionalOnesMayStayBlank()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);
                var check = OpenTask(app, "1001");
                Tap(app, check.DoneCommand);
                PickValue(app, check, 0, "0-3 C");
                // A value made only of spaces does not count for a required step, so the task
                // stays uncompleted.
                TypeValue(app, check, 1, "   ");
                Tap(app, check.DoneCommand);
                Assert.False(check.Task.Completed);
                app.Phone.PressBack();

                check = OpenTask(app, "1003");
                MobileBarcodeScanner.Present("COLDROOM-01");
                Tap(app, check.DoneCommand);
                PickValue(app, check, 0, "Good");
                Tap(app, check.DoneCommand);
                Assert.IsType<MainView>(app.Phone.TopActivity);
                // Task 1003 completes with only its first step picked, and the server records a
                // completion time for it.
                Assert.NotNull((string)ServerTask(app, "1003")["task"]["completedTime"]);
            }
        }

        [Fact]
        public void StoredChangesOutliveARestartAndAreSentAtTheNextLogin()
        {
            using (var app = new DroidApp())
            {
                LogInAsEmma(app);
                var check = OpenTask(app, "1004");
                PickValue(app, check, 0, "Yes");
                app.StopFirstServer();
                // The server is down, so this Done stores task 1004 as modified on the phone.
                Tap(app, check.DoneCommand);
                Assert.True(Store.TaskIsModified("1004"));

                // The app is launched again; the stored change is still marked as modified and is
                // sent during the next login.
                app.Launch();
                var server = RestartFirstServer(app);
                try
                {
                    Assert.True(Store.TaskIsModified("1004"));
                    app.LogIn("emma", "emma123");
                    // The change is sent in the background after logging in, so the test waits for
                    // the store to clear the flag and for no dialog to remain.
                    Until(app, () => !Store.TaskIsModified("1004") && Store.HasTask("1004") && app.Phone.ShowingDialog == null);

                    var sent = ServerTask(app, "1004")["task"];
                    Assert.NotNull((string)sent["completedTime"]);
                    Assert.Equal("Yes", (string)sent["fields"][0]["selectedValue"]["value"]);
                }
                finally
                {
                    Stop(server);
                }
            }
        }

        [Fact]
        public void AClaimTheServerRefusesShowsAnErrorAndIsNotResentWithinAMinute()
        {
            using (var app = new DroidApp())
            {
                var main = LogInAsEmma(app);
                TapTab(app, "Open Tab");
                // Another phone claims task 1007 first, so the server has to refuse Emma's claim.
                OtherPhone(app, "{command:'assignTask', appId:'FOODSAFETY', employee:'E101', changes:{company:'Harbour Kitchen', taskNumber:'1007'}}");
                var claim = main.OpenTabViewModel.WrappedCategories.SelectMany(c => c.OpenTasks).Single(t => t.TheTask.TaskNumber == "1007");

                Tap(app, claim.AssignCommand);
                var dialog = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("Error assigning task", dialog.Title);
                Assert.Equal("Unable to assign task.  Please try again.", dialog.Message);
                // After the refusal, the task is still offered on the Open tab.
                Assert.Contains(claim, main.OpenTabViewModel.WrappedCategories.SelectMany(c => c.OpenTasks));
                app.Phone.PressBack();

                Tap(app, claim.AssignCommand);
                // A second tap straight away shows no dialog, and the server still has E101 as the
                // task's assignee.
                Assert.Null(app.Phone.ShowingDialog);
                Assert.Equal("E101", (string)ServerTask(app, "1007")["assignee"]);
            }
        }
    }
}
