// Stand-in for the rest of Mono.Android that the app calls: Android.OS (bundles, the main looper),
// Android.Graphics (colours, bitmaps), Android.Net (connectivity as the device reports it),
// Android.Runtime, Android.Text, Android.Util, Android.Resource, and Java.Lang, Java.Net and
// Java.IO (URL and URI checks with Java's rules, files, exceptions), and the HTTP handler of
// Xamarin.Android.Net that goes through the phone's network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Emulation;

namespace Android
{
    /// <summary>
    /// Imitates the Mono.Android types the app calls and routes them to a Device. The main Looper
    /// and Handler post work through Device.Post, and ConnectivityManager and AndroidClientHandler
    /// read Device.NetworkConnected. Runtime.Exec starts a program of the host machine. Bundle
    /// keeps values in a dictionary, Color and Bitmap hold ARGB ints in memory, and the Java URL
    /// and URI classes check text before keeping it.
    /// </summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int TabContent = 16908305;
            public const int TabHost = 16908306;
            public const int Tabs = 16908307;
            public const int Title = 16908310;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void PutBoolean(string key, bool value) => values[key] = value;
        public bool GetBoolean(string key) => values.TryGetValue(key, out var value) && value is bool flag && flag;
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;
        public IEnumerable<string> KeySet() => values.Keys.ToList();
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>The UI thread's message loop.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        readonly Device device;
        readonly Thread thread;

        internal Looper(Device device, Thread thread)
        {
            this.device = device;
            this.thread = thread;
        }

        public static Looper MainLooper { get; internal set; }

        public static Looper MyLooper() => MainLooper?.IsCurrentThread == true ? MainLooper : null;

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        internal void Post(Action action) => device.Post(action);
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public bool Post(Action action)
        {
            // Always returns true here, while Android's Handler.post returns false when the looper
            // is quitting.
            looper.Post(action);
            return true;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public Color(int argb) : this((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF)
        {
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0, 0, 0, 0);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        /// <summary>Reads #RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only hex forms are read here. A colour name that Android's parseColor accepts, such
            // as "red", makes Convert.ToUInt32 throw FormatException instead.
            var hex = colorString.TrimStart('#');
            var value = Convert.ToUInt32(hex, 16);
            if (hex.Length == 6)
                value |= 0xFF000000;
            else if (hex.Length != 8)
                throw new ArgumentException("Unknown color " + colorString);
            return new Color(unchecked((int)value));
        }

        public override string ToString() => "#" + ToArgb().ToString("X8");
    }

    /// <summary>Pixels in memory (ARGB); Compress writes them as a JPEG (baseline, grey) or fails for other formats.</summary>
    public class Bitmap : Java.Lang.Object
    {
        readonly int[] pixels;

        Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
            pixels = new int[width * height];
        }

        public enum Config
        {
            Argb8888
        }

        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp
        }

        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public int GetPixel(int x, int y) => pixels[y * Width + x];

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the bitmap are silently ignored here, whereas Android's setPixel
            // throws IllegalArgumentException for them.
            if (x >= 0 && y >= 0 && x < Width && y < Height)
                pixels[y * Width + x] = color.ToArgb();
        }

        public void EraseColor(Color color)
        {
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = color.ToArgb();
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Android also writes PNG and WEBP and keeps colour. Here any other format returns
            // false, and JPEG comes out grey, weighting red, green and blue 299, 587 and 114 per
            // thousand, so pure red (255) becomes 76.
            if (format != CompressFormat.Jpeg)
                return false;
            var grey = new byte[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                grey[i] = (byte)((((pixels[i] >> 16) & 0xFF) * 299 + ((pixels[i] >> 8) & 0xFF) * 587 + (pixels[i] & 0xFF) * 114) / 1000);
            new StbImageWriteSharp.ImageWriter().WriteJpg(grey, Width, Height, StbImageWriteSharp.ColorComponents.Grey, stream, quality);
            return true;
        }
    }
}

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        readonly Device device;

        internal ConnectivityManager(Device device)
        {
            this.device = device;
        }

        /// <summary>The Wi-Fi network, or null while the device's network is switched off.</summary>
        public NetworkInfo ActiveNetworkInfo => device.NetworkConnected ? new NetworkInfo(ConnectivityType.Wifi) : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type)
        {
            Type = type;
        }

        public ConnectivityType Type { get; }
        /// <summary>
        /// Always true here, while Android reports the actual link state. When the network is off,
        /// ActiveNetworkInfo gives null instead.
        /// </summary>
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Names the app's generated Resource class.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    /// <summary>Told of each exception that escapes to the UI thread's loop, before the app dies of it.</summary>
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(RaiseThrowableEventArgs args) => UnhandledExceptionRaiser?.Invoke(null, args);
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        TextVariationUri = 0x10,
        TextVariationPassword = 0x80
    }

    public interface IInputFilter
    {
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeValue(string namespaceURI, string name);
    }

    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        /// <summary>
        /// Does nothing here, whereas in Xamarin.Android Dispose releases the object's Java peer.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception cause) : base(message, cause)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception cause) : base(message, cause)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException()
        {
        }
    }

    /// <summary>Runs a program of this machine, as Runtime.exec runs one on the phone.</summary>
    public class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime() => runtime;

        public Process Exec(string[] progArray)
        {
            var start = new System.Diagnostics.ProcessStartInfo(progArray[0]) { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var argument in progArray.Skip(1))
                start.ArgumentList.Add(argument);
            try
            {
                return new Process(System.Diagnostics.Process.Start(start));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                throw new Java.IO.IOException("Cannot run program \"" + progArray[0] + "\": " + e.Message);
            }
        }
    }

    public class Process : Object
    {
        readonly System.Diagnostics.Process process;

        internal Process(System.Diagnostics.Process process)
        {
            this.process = process;
        }

        public System.IO.Stream InputStream => process.StandardOutput.BaseStream;

        public int WaitFor()
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public override string ToString() => Path;
    }
}

namespace Java.Net
{
    public class MalformedURLException : Java.IO.IOException
    {
        public MalformedURLException(string message) : base(message)
        {
        }
    }

    public class URISyntaxException : Java.Lang.Exception
    {
        public URISyntaxException(string input, string reason) : base(reason + ": " + input)
        {
        }
    }

    /// <summary>A URL as Java checks it: a protocol Java knows (http, https, ftp, file, jar) must lead it.</summary>
    public class URL : Java.Lang.Object
    {
        static readonly string[] Protocols = { "http", "https", "ftp", "file", "jar" };
        readonly string spec;

        public URL(string spec)
        {
            var colon = spec?.IndexOf(':') ?? -1;
            var protocol = colon > 0 ? spec.Substring(0, colon) : null;
            if (protocol == null || !char.IsLetter(protocol[0]) || !protocol.All(c => char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.'))
                throw new MalformedURLException("no protocol: " + spec);
            if (!Protocols.Contains(protocol.ToLowerInvariant()))
                throw new MalformedURLException("unknown protocol: " + protocol);
            this.spec = spec;
        }

        public URI ToURI() => new URI(spec);

        public override string ToString() => spec;
    }

    /// <summary>A URI as RFC 2396 (Java's URI) allows it: no spaces or unsafe characters, an authority after "//".</summary>
    public class URI : Java.Lang.Object
    {
        const string Illegal = " \"<>{}|\\^`";
        readonly string text;

        public URI(string str)
        {
            var bad = str.IndexOfAny(Illegal.ToCharArray());
            if (bad >= 0)
                throw new URISyntaxException(str, "Illegal character in URI at index " + bad);
            if (!System.Uri.TryCreate(str, UriKind.Absolute, out var parsed) || (str.Contains("//") && string.IsNullOrEmpty(parsed.Authority) && parsed.Scheme != "file"))
                throw new URISyntaxException(str, "Expected authority");
            text = str;
        }

        public override string ToString() => text;
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>
    /// HTTP through the phone's network: while the device's network is switched off a request
    /// fails as it does on a phone without a connection.
    /// </summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
        protected override System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (Device.Current != null && !Device.Current.NetworkConnected)
                throw new System.Net.Http.HttpRequestException("Unable to resolve host \"" + request.RequestUri?.Host + "\": no network");
            return base.SendAsync(request, cancellationToken);
        }
    }
}
