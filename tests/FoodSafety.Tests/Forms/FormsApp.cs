using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FoodSafety.Start;
using Plugin.Connectivity;
using Plugin.Toasts;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Headless;

namespace FoodSafety.Tests.Forms
{
    /// <summary>
    /// The Forms app run as its start runs it: a data folder and a Zumero server folder of its
    /// own, the app booted through the start's own Boot, the platform's background sync of the
    /// stored users awaited. Then the test acts as the user does, on the page in front.
    /// </summary>
    sealed class FormsApp : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "foodsafety-forms-" + Guid.NewGuid().ToString("N"));
        readonly string oldData = Environment.GetEnvironmentVariable("FOODSAFETY_DATA");
        readonly string oldServer = Environment.GetEnvironmentVariable("FOODSAFETY_ZUMERO_SERVER");
        int toastMark;

        public FormsApp()
        {
            Directory.CreateDirectory(ServerFolder);
            Environment.SetEnvironmentVariable("FOODSAFETY_ZUMERO_SERVER", ServerFolder);
            Network = true;
            Launch();
        }

        public string DataFolder => Path.Combine(folder, "data");
        public string ServerFolder => Path.Combine(folder, "zumero");
        public App App { get; private set; }

        /// <summary>The sync server's database (built from stubs/Zumero/server.sql on the first sync).</summary>
        public string ServerDatabase => Path.Combine(ServerFolder, "fieldproduction.db3");
        public string SharedDatabase => Path.Combine(SQLiteManagerService.DatabaseFolder, "FoodSafety.db3");
        public string UserDatabase(string userName) => Path.Combine(SQLiteManagerService.DatabaseFolder, userName + ".db3");

        /// <summary>
        /// Taps the app's icon, as a new process on the phone: what the last run showed, queued
        /// answers, open popups and crash-report hooks (another app's too) are gone, then the
        /// start boots the app.
        /// </summary>
        public void Launch()
        {
            if (App != null)
                WaitBackgroundSync();
            Microsoft.AppCenter.Crashes.Crashes.GetErrorAttachments = null;
            while (PopupNavigation.PopupStack.Count > 0)
                PopupNavigation.PopAsync();
            HeadlessPlatform.Reset();
            toastMark = ToastNotificator.Shown.Count;
            App = Program.Boot(DataFolder);
            Program.WaitReady();
            WaitBackgroundSync();
        }

        /// <summary>Waits for the platform's last background sync of the stored users; its error, if it failed.</summary>
        public Exception WaitBackgroundSync()
        {
            ((IAsyncResult)Program.BackgroundSync).AsyncWaitHandle.WaitOne();
            return Program.BackgroundSync.Exception?.InnerException;
        }

        /// <summary>The page in front: the top popup, else the page shown.</summary>
        public Page Page => Program.Screen;
        public T ViewModel<T>() => (T)Page.BindingContext;

        /// <summary>What this run showed: pages, alerts, sounds ("[page root] Login (LoginView)").</summary>
        public string[] Shown => HeadlessPlatform.Shown;
        public IEnumerable<Toast> Toasts => ToastNotificator.Shown.Skip(toastMark);
        public string LastToast => Toasts.LastOrDefault()?.Description;

        public bool Network
        {
            set => ((ConnectivityImplementation)CrossConnectivity.Current).IsConnected = value;
        }

        public T Find<T>(string nameOrBinding) where T : Element => Program.Find<T>(nameOrBinding);
        public Entry Entry(string nameOrBinding) => Find<Entry>(nameOrBinding);
        public Button Button(string nameOrBinding) => Find<Button>(nameOrBinding);
        public ListView List(string nameOrBinding) => Find<ListView>(nameOrBinding);

        public void Type(string entry, string text) => Program.Type(entry, text);
        public void Toggle(string toggle, bool on)
        {
            var control = Find<Switch>(toggle);
            HeadlessPlatform.Run(() => control.IsToggled = on);
        }
        public void Press(string buttonTextOrBinding) => Program.Press(buttonTextOrBinding);
        public void Tap(string text) => Program.Tap(text);
        public void TapRow(string list, int index) => Program.TapRow(List(list), index);

        /// <summary>Presses OK (true) or Cancel on the confirm dialog in front, or the next one.</summary>
        public void AnswerConfirm(bool ok)
        {
            Acr.UserDialogs.UserDialogs.Answer(ok);
            HeadlessPlatform.WaitIdle();
        }

        /// <summary>Queues the buttons to press on the next alerts and action sheets.</summary>
        public void Answer(params string[] buttons) => HeadlessPlatform.Answer(buttons);

        /// <summary>Fills the login page and presses Login.</summary>
        public void LogIn(string userName, string password, bool rememberMe = false)
        {
            Type("Username", userName);
            Type("Password", password);
            Toggle("IsRememberMe", rememberMe);
            Press("LoginCommand");
        }

        /// <summary>Logs in as a seeded user (grower1, inspector1, supervisor1: password name without the 1, then 123).</summary>
        public void LogInAs(string seededUser, bool rememberMe = false) =>
            LogIn(seededUser, seededUser.TrimEnd('1') + "123", rememberMe);

        /// <summary>Rows of a table in one of the SQLite files (the user's, the shared or the server's).</summary>
        public List<T> Rows<T>(string database) where T : new()
        {
            using (var db = new SQLiteConnection(database))
                return db.Table<T>().ToList();
        }

        public long Count(string database, string sql, params object[] args)
        {
            using (var db = new SQLiteConnection(database))
                return db.ExecuteScalar<long>(sql, args);
        }

        public void Execute(string database, string sql, params object[] args)
        {
            using (var db = new SQLiteConnection(database))
                db.Execute(sql, args);
        }

        public void Dispose()
        {
            WaitBackgroundSync();
            Network = true;
            Environment.SetEnvironmentVariable("FOODSAFETY_DATA", oldData);
            Environment.SetEnvironmentVariable("FOODSAFETY_ZUMERO_SERVER", oldServer);
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
