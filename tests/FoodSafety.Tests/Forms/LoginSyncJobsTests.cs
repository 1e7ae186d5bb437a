/*
 * Drives the Forms app through a test harness as a user would, pressing named buttons and toolbar
 * items, tapping texts, logging in and switching the network, then checks the page shown, the last
 * toast, the lines the app shows and the rows in the shared, per-user and server SQLite databases.
 * Each test builds its own FormsApp in a using block, and within it the steps depend on order: an
 * online login must store the user before an offline login or a background sync can find them.
 * Launch restarts the app while keeping its databases. The static helpers at the end make the data
 * states the sync tests need.
 */
using System;
using System.Linq;
using CommonServiceLocator;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels;
using FoodSafety.Views;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace FoodSafety.Tests.Forms
{
    /// <summary>
    /// The Forms app's start-up, login, language, sync and logout jobs, run from the start as a
    /// user does.
    /// </summary>
    public class LoginSyncJobsTests
    {
        /// <summary>
        /// The line the app shows when it plays the error sound; the tests count or find it to
        /// prove a refusal played the sound.
        /// </summary>
        const string ErrorSound = "[sound] error sound (no speaker here)";

        [Fact]
        public void A_new_user_logs_in_online_and_the_roles_open_the_application_list()
        {
            using (var app = new FormsApp())
            {
                // Before any action, the first page made root is the login page.
                Assert.Equal("[page root] Login (LoginView)", app.Shown.First());

                app.LogInAs("grower1");

                Assert.IsType<ListApplicationView>(app.Page);
                Assert.Contains("[page root] List of Applications (ListApplicationView)", app.Shown);
                Assert.Contains(app.Page.ToolbarItems, t => t.Text == "Sync");
                // The role decides the toolbar: this user gets Sync but no inspection list.
                Assert.DoesNotContain(app.Page.ToolbarItems, t => t.Text == "List of Inspection");
                // The sync that checked the password brought the user's rows; the list shows them.
                Assert.StartsWith("Last synced today at ", app.ViewModel<ListApplicationViewModel>().LastSyncTime);
                // One row on the list, the one the server held for this user.
                Assert.Single(app.List("ApplicationDetailList").ItemsSource.Cast<object>());
                var stored = Assert.Single(app.Rows<FSA_SHAREDDATA>(app.SharedDatabase));
                // The stored password is compared with a fixed encoded value, not with the text
                // typed.
                Assert.Equal(("grower1", "Z3Jvd2VyMTIz"), (stored.USERNAME, stored.PASSWORD));
            }
        }

        [Fact]
        public void Empty_fields_a_wrong_password_and_a_first_login_offline_are_refused_with_their_messages()
        {
            using (var app = new FormsApp())
            {
                // Nothing typed at all gives the first of the three refusals.
                app.Press("Login");
                Assert.Equal("Please enter username and password.", app.LastToast);

                app.LogIn("grower1", "wrong");
                Assert.Equal("User authentication failed.", app.LastToast);
                // A refused login stores no user, so it cannot later open an offline login.
                Assert.Empty(app.Rows<FSA_SHAREDDATA>(app.SharedDatabase));

                // Offline, a user never stored on this phone is refused with the first-time
                // message.
                app.Network = false;
                app.LogInAs("inspector1");
                Assert.Equal("First time user, please connect to the internet and try again.", app.LastToast);

                Assert.IsType<LoginView>(app.Page);
                // Each of the three refusals played the error sound once.
                Assert.Equal(3, app.Shown.Count(line => line == ErrorSound));
            }
        }

        [Fact]
        public void Offline_a_user_who_logged_in_here_before_gets_in_to_the_inspection_list()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                Assert.IsType<ListInspectionView>(app.Page);
                // Logging out keeps the stored user, since the offline login below succeeds.
                app.Press("LogoutCommand");

                app.Network = false;
                app.LogInAs("inspector1");

                Assert.IsType<ListInspectionView>(app.Page);
                // Two root pages of the inspection list, one per login; offline, the stored role
                // picks the same page.
                Assert.Equal(2, app.Shown.Count(line => line == "[page root] List of Inspections (ListInspectionView)"));
                // The inspection rows from the first online sync stay in the user's database.
                Assert.Single(app.List("InspectionList").ItemsSource.Cast<object>());
            }
        }

        [Fact]
        public void The_language_is_kept_and_remember_me_decides_whether_the_next_start_opens_at_the_users_page()
        {
            using (var app = new FormsApp())
            {
                // Choosing Spanish on the login page changes the title and labels at once and
                // makes the Spanish choice bold.
                app.Tap("Español");
                var login = app.ViewModel<LoginViewModel>();
                Assert.Equal(("Ingresar", "Nombre de usuario", FontAttributes.Bold), (app.Page.Title, login.UsernameLabelText, login.SpanishFontAttributes));

                app.LogInAs("supervisor1");
                Assert.Contains("[page root] Listado de Aplicaciones (ListApplicationView)", app.Shown);
                // A supervisor gets both the application and the inspection items, all in Spanish.
                Assert.Equal(new[] { "Crear Aplicaciones", "Sincronizar", "Listado de Monitoreo", "Cerrar sesión" }, app.Page.ToolbarItems.Select(t => t.Text));
                // The seeded table holds the Spanish of every text the application and inspection pages ask for.
                app.Press("Crear Aplicaciones");
                // Cancelling the create page returns to the list so the inspection items can be
                // reached.
                app.Press("Cancelar");
                app.Press("Listado de Monitoreo");
                app.Press("Registrar Monitoreo");
                // A text with no Spanish would leave an error row starting "Spanish text missing"
                // in the user's database.
                Assert.DoesNotContain(app.Rows<FSA_ERRORTABLE>(app.UserDatabase("supervisor1")), e => e.MESSAGE.StartsWith("Spanish text missing"));

                // Without remember me a restart opens the login page, and the language is still
                // Spanish.
                app.Launch();
                Assert.IsType<LoginView>(app.Page);
                Assert.Equal("Ingresar", app.Page.Title);

                app.LogInAs("supervisor1", rememberMe: true);
                app.Launch();
                // With remember me the next start opens at the user's page and never sets the
                // login page first.
                Assert.Equal("[page root] Listado de Aplicaciones (ListApplicationView)", app.Shown.First());
                Assert.Single(app.Shown, line => line.StartsWith("[page"));
            }
        }

        [Fact]
        public void Sync_now_moves_records_of_other_pool_weeks_to_the_exceptions_and_sends_the_rest_to_the_server()
        {
            using (var app = new FormsApp())
            {
                // Logged in online yesterday, offline today: the list tells when it last synced.
                // A record of next week, already synced from another phone, reaches this one.
                app.LogInAs("grower1");
                // DateTime.Today has no time part, so the row read back can be compared with this
                // value exactly.
                var nextWeek = DateTime.Today.AddDays(7);
                // Marked as synced and dated next week, this server row reaches the phone at
                // login.
                app.Execute(app.ServerDatabase, "INSERT INTO FSA_PARTNER_DETAIL (PARTNER_ID, DSA_RANCHNAME, FECHA, ENDDATE, NOAPLICACION, ISRANCHAVAILABLE, ISSYNCED, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES (1, 'R102', ?1, ?1, 0, 1, 1, ?1, 'grower1', ?1, 'grower1')", nextWeek.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                app.Press("LogoutCommand");
                // The stored sync time moves a day back so the list reads "yesterday".
                MoveLastSyncBack(app, TimeSpan.FromDays(1));
                app.Network = false;
                // Offline, the login uses the stored user and the rows already on the phone.
                app.LogInAs("grower1");
                var list = app.ViewModel<ListApplicationViewModel>();
                Assert.StartsWith("Last synced yesterday at ", list.LastSyncTime);
                // A day saved offline, then a week passes before the phone is online again (its
                // dates move a week back); then a day saved today.
                SaveNoApplicationDay(app, "R101");
                using (var db = new SQLiteConnection(app.UserDatabase("grower1")))
                    foreach (var day in db.Table<FSA_PARTNER_DETAIL>().ToList().Where(d => d.NOAPLICACION == true))
                    {
                        // Moving both dates back seven days puts the unsynced R101 day into the
                        // previous pool week; the next-week row is not a no-application day, so it
                        // is not moved.
                        day.FECHA = day.ENDDATE = day.FECHA.AddDays(-7);
                        db.Update(day);
                    }
                // R102 is saved today, so it stays in the current pool week.
                SaveNoApplicationDay(app, "R102");

                app.Network = true;
                // Sync moves the unsynced R101 day of another week to the server's exceptions and
                // deletes it on the phone, then sends R102.
                app.Press("Sync");

                Assert.Equal("Records from other pool weeks that were not synced have been deleted.", app.LastToast);
                Assert.StartsWith("Last synced today at ", list.LastSyncTime);
                // The next-week server row is not a no-application day, so R102 is the only one.
                Assert.Equal("R102", Assert.Single(app.Rows<FSA_PARTNER_DETAIL>(app.ServerDatabase), r => r.NOAPLICACION == true).DSA_RANCHNAME);
                var archived = Assert.Single(app.Rows<FSA_EXCEPTIONS>(app.ServerDatabase));
                Assert.Equal(("R101", 1), (archived.DSA_RANCH, archived.PARTNER_ID));
                Assert.Equal(0, app.Count(app.UserDatabase("grower1"), "SELECT count(*) FROM FSA_PARTNER_DETAIL WHERE DSA_RANCHNAME = 'R101' AND NOAPLICACION = 1"));
                // Rows already synced are kept on the phone even when they fall in another pool
                // week.
                Assert.Contains(app.Rows<FSA_PARTNER_DETAIL>(app.UserDatabase("grower1")), r => r.FECHA == nextWeek);
            }
        }

        [Fact]
        public void Sync_now_on_the_inspection_list_brings_what_the_server_holds_and_says_so_when_the_server_refuses()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("inspector1");
                // After the login sync the server gains a second inspection the phone does not
                // have.
                AddServerInspection(app);

                app.Press("SyncCommand");
                // Two: the one brought at login and the one just added on the server.
                Assert.Equal(2, app.ViewModel<ListInspectionViewModel>().InspectionList.Count);
                Assert.StartsWith("Last synced today at ", app.ViewModel<ListInspectionViewModel>().LastSyncTime);

                // The password was changed on the server since this login.
                app.Execute(app.ServerDatabase, "UPDATE users SET password = 'Y2hhbmdlZA==' WHERE name = 'inspector1'");
                app.Press("SyncCommand");
                // Every sync checks the password with the server again, so the changed password is
                // refused.
                Assert.Equal("User authentication failed.", app.LastToast);
                // The refusal ends with the error sound as the last line shown.
                Assert.Equal(ErrorSound, app.Shown.Last());
            }
        }

        [Fact]
        public void Logout_syncs_then_forgets_the_stored_user_and_returns_to_login()
        {
            using (var app = new FormsApp())
            {
                // Remember me is on, so logout is what must clear it.
                app.LogInAs("grower1", rememberMe: true);
                app.Network = false;
                // Saved offline, the day stays unsynced on the phone until logout.
                SaveNoApplicationDay(app, "R102");
                app.Network = true;

                // Logout syncs first, so the day saved offline reaches the server.
                app.Press("Logout");

                Assert.IsType<LoginView>(app.Page);
                Assert.Equal("[page root] Login (LoginView)", app.Shown.Last());
                Assert.Single(app.Rows<FSA_PARTNER_DETAIL>(app.ServerDatabase), r => r.NOAPLICACION == true);
                app.Launch();
                // After logout the remembered user is gone, so a restart opens at login.
                Assert.Equal("[page root] Login (LoginView)", app.Shown.First());
            }
        }

        [Fact]
        public void The_platform_syncs_every_stored_user_in_the_background_when_the_app_starts()
        {
            using (var app = new FormsApp())
            {
                app.LogInAs("grower1");
                app.Press("LogoutCommand");
                app.LogInAs("inspector1");
                app.Press("LogoutCommand");
                // Both stored users last synced two days ago.
                MoveLastSyncBack(app, TimeSpan.FromDays(2));
                // A purpose on the server that neither user's database holds yet.
                app.Execute(app.ServerDatabase, "INSERT INTO FSA_PURPOSE (PURPOSEOFAPP, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES ('Cosecha', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin')");

                app.Launch();

                // The test waits for the background sync and expects a null result from it.
                Assert.Null(app.WaitBackgroundSync());
                // The background sync leaves the login page in place.
                Assert.IsType<LoginView>(app.Page);
                foreach (var user in new[] { "grower1", "inspector1" })
                    Assert.Contains(app.Rows<FSA_PURPOSE>(app.UserDatabase(user)), p => p.PURPOSEOFAPP == "Cosecha");
                // Every stored user's last sync moves to today, not only the last one to log in.
                Assert.All(app.Rows<FSA_SHAREDDATA>(app.SharedDatabase), u => Assert.Equal(DateTime.Today, u.LASTSYNCTIME?.Date));

                // The interval comes round while a background sync still runs: that one goes on.
                var context = ServiceLocator.Current.GetInstance<IApplicationContextService>();
                // Marks a background sync as still running when the interval comes round.
                context.IsBackgroundSyncing = true;
                // Called while the flag is set, the sync must return without clearing it.
                ServiceLocator.Current.GetInstance<IUserDataSyncService>().SyncAllUsersData().Wait();
                Assert.True(context.IsBackgroundSyncing);
                // Clears the flag by hand so it does not outlive the test.
                context.IsBackgroundSyncing = false;
            }
        }

        /// <summary>Saves today as a "no application" day on the ranch, from the application list as the user does.</summary>
        static void SaveNoApplicationDay(FormsApp app, string ranch)
        {
            // The create page opens from the application list.
            app.Press("CreateApplicationCommand");
            // Marks the record as a day with no application.
            app.Toggle("IsNotAnApplication", true);
            // Tapping the ranch field opens the choice; tapping the ranch's name picks it.
            app.Tap("SelectRanchText");
            app.Tap(ranch);
            app.Press("SubmitCommand");
            // A failed save fails the calling test here, before any sync is checked.
            Assert.Equal("Record saved successfully", app.LastToast);
            Assert.IsType<ListApplicationView>(app.Page);
        }

        /// <summary>Time passes: the stored users last synced that much earlier.</summary>
        static void MoveLastSyncBack(FormsApp app, TimeSpan by)
        {
            // Opens the shared database file directly, beside the app's own connection.
            using (var db = new SQLiteConnection(app.SharedDatabase))
                foreach (var user in db.Table<FSA_SHAREDDATA>().ToList())
                {
                    // A stored user with no last sync time stays null, because subtracting from a
                    // null nullable value gives null.
                    user.LASTSYNCTIME -= by;
                    db.Update(user);
                }
        }

        /// <summary>An inspection recorded by inspector1 on another device, already on the server.</summary>
        static void AddServerInspection(FormsApp app) =>
            app.Execute(app.ServerDatabase, "INSERT INTO FSA_INSPECTION_RECORDS (DSARANCH, INSPECTIONDATE, VALVE, HOOP, SAMPLING_POINT, SAMPLED_LEAF, PLAGUE_DISEASE_OR_CONDITION, QUANTITY_OR_VALUE, TOTAL_SAMPLE_COUNT, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATED_DATE, ISRANCHAVAILABLE) VALUES ('R202', '2024-03-07 09:00:00.000', 'V2', 1, 1, 'Old leaf', 'Gray mold', 2, 10, 'inspector1', '2024-03-07 09:05:00.000', 'inspector1', '2024-03-07 09:05:00.000', 1)");
    }
}
