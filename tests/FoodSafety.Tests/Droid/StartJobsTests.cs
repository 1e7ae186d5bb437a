/*
 * Runs the Android app's start-up jobs from a fresh launch, through the phone helper, the way a
 * user does. The jobs are first-run server setup, login, tab and company selection, settings,
 * logout and error handling. Each test opens its own DroidApp in a using block, so no state is
 * carried between tests. Every job except the first starts with ConnectTo and usually LogIn,
 * because the main screens are reached only after a server url is kept and a login succeeds.
 * Commands on view models go through Phone.Run, so they execute the way the phone would run them.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using FoodSafety.Core.Models;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid;
using FoodSafety.Droid.Views;
using Xunit;

namespace FoodSafety.Tests.Droid
{
    /// <summary>
    /// The Android app's start-up jobs (J1, J2, J3, J4, J6, J8), run from the start against the
    /// server stand-in, acting as a user does.
    /// </summary>
    public class StartJobsTests
    {
        /// <summary>
        /// Flattens every category's tasks into task numbers sorted as text, so the asserts do not
        /// depend on how tasks are grouped or in what order they load.
        /// </summary>
        static string[] TaskNumbers(System.Collections.Generic.IEnumerable<Category> categories) =>
            categories.SelectMany(c => c.Tasks).Select(t => t.TaskNumber).OrderBy(n => n).ToArray();

        [Fact]
        public void J1_SplashRunsSetupThenLoginAsksForTheServer()
        {
            using (var app = new DroidApp())
            {
                // Splash has finished its setup and is gone from the activity stack, so Back from
                // login cannot return to it.
                Assert.IsType<LoginView>(app.Phone.TopActivity);
                Assert.DoesNotContain(app.Phone.Activities, a => a is SplashScreenView);
                // The converter the layouts name (InvertedVisibility) is registered.
                Assert.NotNull(Mvx.Resolve<IMvxValueConverterLookup>().Find("InvertedVisibility"));
                // With no server kept yet, the login screen opens the url dialog at once, and
                // Connect stays disabled until a Test succeeds.
                var dialog = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("Enter server url", dialog.Title);
                Assert.Equal(new[] { "Test", "Connect" }, dialog.Buttons.Select(b => b.Text));
                Assert.False(dialog.Buttons.Single(b => b.Text == "Connect").Enabled);
            }
        }

        [Fact]
        public void J2_FirstRunServerUrlIsTestedThenKept()
        {
            using (var app = new DroidApp())
            {
                var dialog = (AlertDialog)app.Phone.ShowingDialog;
                var connect = dialog.Buttons.Single(b => b.Text == "Connect");

                // Text that is not a well-formed url is rejected with its own toast, separate from
                // a url that does not answer.
                app.Phone.TypeText(dialog.Field, "127.0.0.1 server");
                app.Phone.PressButton("Test");
                Assert.Equal("Invalid server url", app.Phone.LastToast);

                // A well-formed url on the running server that does not answer gives the
                // unreachable toast and leaves Connect disabled.
                app.Phone.TypeText(dialog.Field, app.ServerUrl + "/nothing-here");
                app.Phone.PressButton("Test");
                Assert.Equal("Unable to reach server", app.Phone.LastToast);
                Assert.False(connect.Enabled);

                // Only a url that answers turns Connect on.
                app.Phone.TypeText(dialog.Field, app.ServerUrl);
                app.Phone.PressButton("Test");
                Assert.Equal("Server found", app.Phone.LastToast);
                Assert.True(connect.Enabled);
                // A later test of a url that does not answer disables Connect until one answers.
                app.Phone.TypeText(dialog.Field, app.ServerUrl + "/nothing-here");
                app.Phone.PressButton("Test");
                Assert.False(connect.Enabled);
                app.Phone.TypeText(dialog.Field, app.ServerUrl);
                app.Phone.PressButton("Test");
                // Connect closes the dialog, which keeps the url.
                app.Phone.PressButton("Connect");
                Assert.Null(app.Phone.ShowingDialog);

                // After a relaunch the login screen shows no dialog, which proves the url outlived
                // the first run.
                app.Launch();
                Assert.IsType<LoginView>(app.Phone.TopActivity);
                Assert.Null(app.Phone.ShowingDialog);
            }
        }

        [Fact]
        public void J3_LoginChecksTheFieldsAndThePasswordThenOpensTheEmployeeTabs()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);

                // Empty fields are caught on the phone with a toast before anything is sent.
                app.LogIn("", "");
                Assert.Equal("You forgot to enter your username or password", app.Phone.LastToast);

                // A wrong password comes back as a dialog. Back dismisses it, so the next attempt
                // starts from the login screen.
                app.LogIn("emma", "wrong");
                var failed = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("Login failed", failed.Title);
                Assert.Equal("Invalid user name or password", failed.Message);
                app.Phone.PressBack();

                app.LogIn("emma", "emma123");
                Assert.IsType<MainView>(app.Phone.TopActivity);
                Assert.Equal("Welcome E100", app.Phone.TopActivity.Title);
                // An employee gets only the Assigned and Open tabs, opening on Assigned.
                Assert.Equal(new[] { "Assigned Tab", "Open Tab" }, app.Tabs().labels);
                Assert.Equal("Assigned", app.Tabs().current);
                // One company: it is taken without asking, and the tabs show its tasks.
                Assert.Null(app.Phone.ShowingDialog);
                var main = (MainViewModel)app.ViewModel;
                Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1006" }, TaskNumbers(main.EmployeeTabViewModel.Categories));
            }
        }

        [Fact]
        public void J4_ManagerWithTwoCompaniesPicksOneAndTheTabsReload()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                // A manager gets four tabs opening on Manager. With two companies, a company
                // selector appears before any tasks load.
                app.LogIn("mark", "mark123");

                Assert.Equal(new[] { "Target Tab", "Manager Tab", "Assigned Tab", "Open Tab" }, app.Tabs().labels);
                Assert.Equal("Manager", app.Tabs().current);
                var selector = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("Select company", selector.Title);
                Assert.Equal(new[] { "Harbour Kitchen", "Market Deli" }, selector.Items);

                // Picking a company reloads the tabs with that company's tasks. The Open tab holds
                // a subset of the Manager tab's numbers: 2002 to 2004 out of 2001 to 2004.
                app.Phone.PickItem("Market Deli");
                var main = (MainViewModel)app.ViewModel;
                Assert.Equal(new[] { "2001", "2002", "2003", "2004" }, TaskNumbers(main.ManagerTabViewModel.Categories));
                Assert.Equal(new[] { "2002", "2003", "2004" }, TaskNumbers(main.OpenTabViewModel.Categories));

                // The company menu item reopens the selector, and switching reloads both tabs for
                // the new company.
                app.Phone.PickMenuItem(Resource.Id.action_company);
                app.Phone.PickItem("Harbour Kitchen");
                Assert.All(main.ManagerTabViewModel.Categories.SelectMany(c => c.Tasks), t => Assert.Equal("Harbour Kitchen", t.Company));
                Assert.Equal(new[] { "1007", "1008", "1009", "1011" }, TaskNumbers(main.OpenTabViewModel.Categories));
            }
        }

        [Fact]
        public void J6_SettingsChangeTheServerUrlThroughTestAndConnect()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                app.LogIn("emma", "emma123");
                // A second server is started first, so that its url can pass Test.
                var newServer = app.StartServer();

                app.Phone.PickMenuItem(Resource.Id.action_settings);
                Assert.IsType<SettingsView>(app.Phone.TopActivity);
                var settings = (SettingsViewModel)app.ViewModel;
                // Settings shows the url in use.
                Assert.Equal(app.ServerUrl, settings.ConnectionUrl);

                // The change command opens the same Test and Connect dialog as first run, filled
                // with the current url.
                app.Phone.Run(() => settings.SettingsChangeUrlCommand.Execute(null));
                var dialog = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal(app.ServerUrl, dialog.Field.Text);
                app.Phone.TypeText(dialog.Field, newServer);
                app.Phone.PressButton("Test");
                Assert.Equal("Server found", app.Phone.LastToast);
                // As on first run, a failed Test after a successful one turns Connect off again.
                app.Phone.TypeText(dialog.Field, newServer + "/nothing-here");
                app.Phone.PressButton("Test");
                Assert.False(dialog.Buttons.Single(b => b.Text == "Connect").Enabled);
                app.Phone.TypeText(dialog.Field, newServer);
                app.Phone.PressButton("Test");
                app.Phone.PressButton("Connect");
                // Connect writes the new url back to the settings view model.
                Assert.Equal(newServer, settings.ConnectionUrl);

                // Done returns to the main screen.
                app.Phone.Run(() => settings.SettingsDoneCommand.Execute(null));
                Assert.IsType<MainView>(app.Phone.TopActivity);

                // The app now talks to the new server: with the first one gone, a refresh still works.
                app.StopFirstServer();
                // With the first server stopped, a refresh that shows no error dialog proves that
                // requests now go to the new url.
                app.Phone.PickMenuItem(Resource.Id.action_refresh);
                Assert.Null(app.Phone.ShowingDialog);
            }
        }

        [Fact]
        public void J8_BackOnTheMainScreenAsksThenLogsOut()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                app.LogIn("emma", "emma123");

                // Back on the main screen asks first. Cancel keeps the user on the main screen.
                app.Phone.PressBack();
                var dialog = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("Are you sure?", dialog.Title);
                Assert.Equal("You are about to be logged out", dialog.Message);
                app.Phone.PressButton("Cancel");
                Assert.IsType<MainView>(app.Phone.TopActivity);

                app.Phone.PressBack();
                app.Phone.PressButton("Log out");
                // Log out closes every activity.
                Assert.Null(app.Phone.TopActivity);
            }
        }

        [Fact]
        public void ACrashIsReportedOnceHoweverManyScreensWereOpened()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                app.LogIn("emma", "emma123");
                var tab = ((MainViewModel)app.ViewModel).EmployeeTabViewModel;
                // Opening a task screen and going back means more than one screen has been shown.
                // The crash must still be printed once, not once per screen.
                app.Phone.Run(() => tab.ShowTaskCommand.Execute(tab.Categories[0].Tasks[0]));
                app.Phone.PressBack();

                // Console output is redirected to capture what the app prints. The finally block
                // restores it even if the assert fails, so later tests still print normally.
                var console = Console.Out;
                var printed = new StringWriter();
                Console.SetOut(printed);
                try
                {
                    // Phone.Run passes the thrown exception back out as an
                    // InvalidOperationException.
                    Assert.Throws<InvalidOperationException>(() => app.Phone.Run(() => throw new Exception("Boom")));
                }
                finally
                {
                    Console.SetOut(console);
                }
                // Exactly one captured line may carry the error text.
                Assert.Single(printed.ToString().Split('\n'), line => line.Contains("error Exception: Boom"));
            }
        }

        [Fact]
        public void LoginWithoutANetworkShowsTheConnectionProblem()
        {
            using (var app = new DroidApp())
            {
                app.ConnectTo(app.ServerUrl);
                // The network is cut after the url is kept, so login fails at contacting the
                // server, not at the url dialog.
                app.Phone.NetworkConnected = false;

                app.LogIn("emma", "emma123");

                var dialog = (AlertDialog)app.Phone.ShowingDialog;
                Assert.Equal("Connection problem", dialog.Title);
                Assert.Equal("Unable to contact the server", dialog.Message);
                // The user stays on the login screen.
                Assert.IsType<LoginView>(app.Phone.TopActivity);
            }
        }
    }
}
