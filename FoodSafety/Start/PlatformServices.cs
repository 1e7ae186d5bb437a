// The app's own platform services, as a phone platform project supplies them to
// DependencyService: the SQLite files, facts about the device, the error sound, and the toast
// notificator the Toasts plugin registers.
using System;
using System.IO;
using FoodSafety.Services.Interfaces;
using Plugin.Media.Abstractions;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Headless;

[assembly: Dependency(typeof(FoodSafety.Start.SQLiteManagerService))]
[assembly: Dependency(typeof(FoodSafety.Start.DeviceInfoService))]
[assembly: Dependency(typeof(FoodSafety.Start.SoundService))]
[assembly: Dependency(typeof(Plugin.Toasts.ToastNotificator))]

namespace FoodSafety.Start
{
    /// <summary>
    /// The databases live in the data folder's databases/: FoodSafety.db3 shared by every user of
    /// the device, and one file per user named after the user.
    /// </summary>
    public class SQLiteManagerService : ISQLiteManagerService
    {
        public static string DatabaseFolder => Path.GetFullPath(Path.Combine(HeadlessPlatform.DataFolder, "databases"));

        public string CreateCommonDatabase() => Create("FoodSafety");

        public string CreateUserDatabase(string userName) => Create(userName);

        private static string Create(string name)
        {
            try
            {
                Directory.CreateDirectory(DatabaseFolder);
                var path = Path.Combine(DatabaseFolder, name + ".db3");
                new SQLiteConnection(path).Close();
                return path;
            }
            catch (Exception exception) when (exception is IOException || exception is SQLiteException || exception is UnauthorizedAccessException)
            {
                return string.Empty;
            }
        }
    }

    public class DeviceInfoService : IDeviceInfoService
    {
        /// <summary>The build of the app installed here (Android's version code).</summary>
        public const string InstalledBuildNumber = "1";

        public string ApplicationVersion() => typeof(App).Assembly.GetName().Version.ToString(2);

        public string OSVersion() => Environment.OSVersion.VersionString;

        public string BuildNumber() => InstalledBuildNumber;

        /// <summary>The kind of mobile network; this machine has none.</summary>
        public string GetNetworkType() => "none";

        public string GetTimeZone() => TimeZoneInfo.Local.Id;

        public byte[] GetFileStream(MediaFile mediaFile) => mediaFile == null ? null : File.ReadAllBytes(mediaFile.Path);
    }

    public class SoundService : ISoundService
    {
        public void PlayErrorSound() => HeadlessPlatform.Show("sound", "error sound (no speaker here)");
    }
}
