// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes
// (analytics and crash reports). Nothing is sent anywhere: each call prints what would be sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        internal static void Print(string what) => Console.WriteLine("[AppCenter] " + what);

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";

        public static void Start(string appSecret, params Type[] services) =>
            Print("start " + string.Join(", ", services.Select(s => s.Name)));

        public static void SetUserId(string userId) => Print("user id " + userId);

        public static void SetCustomProperties(CustomProperties properties) =>
            Print("custom properties" + Format(properties.Properties));
    }

    public class CustomProperties
    {
        internal readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

        public CustomProperties Set(string key, string value)
        {
            Properties[key] = value;
            return this;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            AppCenter.Print("event " + name + AppCenter.Format(properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public Exception Exception { get; set; }
    }

    public class ErrorAttachmentLog
    {
        public string Text { get; private set; }
        public string FileName { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) =>
            new ErrorAttachmentLog { Text = text, FileName = fileName };
    }

    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

    public static class Crashes
    {
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            AppCenter.Print("error " + exception.GetType().Name + ": " + exception.Message + AppCenter.Format(properties));
            var extra = GetErrorAttachments?.Invoke(new ErrorReport { Exception = exception }) ?? Enumerable.Empty<ErrorAttachmentLog>();
            foreach (var attachment in attachments.Concat(extra))
                AppCenter.Print("attachment " + attachment.FileName + ": " + attachment.Text);
        }
    }
}
