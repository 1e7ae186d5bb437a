// Stands in for the phone platform under Xamarin.Forms (the part a platform project's Forms.Init
// sets up): the platform services, device info, system resources and property store that the
// Xamarin.Forms core asks for. No renderer or device is rebuilt: nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Headless
{
    internal class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !UiThread.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => UiThread.Post(action);

        /// <summary>Calls back on the UI thread every interval while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => UiThread.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (Timers) Timers.Remove(timer);
            }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            lock (Timers) Timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        private static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

        public void OpenUriAction(Uri uri) => HeadlessPlatform.Show("open uri", uri.ToString());

        public void QuitApplication() => HeadlessPlatform.Show("quit", "application");

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await new HttpClient().GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
        }

        public Color GetNamedColor(string name) => Color.Default;
    }

    /// <summary>No display refresh: animations jump to their end at once.</summary>
    internal class HeadlessTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>A phone-sized screen.</summary>
    internal class HeadlessDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>The application's own storage: a folder under the data folder.</summary>
    internal class IsolatedStorage : IIsolatedStorageFile
    {
        private static string PathOf(string path) => Path.Combine(HeadlessPlatform.DataFolder, "isolated-storage", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(PathOf(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(path)));
            return Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
        }
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept for the run.</summary>
    internal class Deserializer : IDeserializer
    {
        private static IDictionary<string, object> _properties = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
            Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(_properties));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            _properties = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }
}
