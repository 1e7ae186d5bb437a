// Stands in for the UTC time service that FSA_CONFIGURATION.UTCTIMEURL names (server.sql seeds
// http://127.0.0.1:5081/utc): it answers every GET with the current UTC time as a JSON date string.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Zumero
{
    public static class UtcTimeEndpoint
    {
        public const string DefaultPrefix = "http://127.0.0.1:5081/";

        private static HttpListener _listener;

        /// <summary>Starts answering on prefix; false when something else already listens there.</summary>
        public static bool Start(string prefix = DefaultPrefix)
        {
            lock (typeof(UtcTimeEndpoint))
            {
                if (_listener != null)
                {
                    return true;
                }

                var listener = new HttpListener();
                listener.Prefixes.Add(prefix);
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                    return false;
                }

                _listener = listener;
                Task.Run(() => Serve(listener));
                return true;
            }
        }

        public static void Stop()
        {
            lock (typeof(UtcTimeEndpoint))
            {
                _listener?.Close();
                _listener = null;
            }
        }

        private static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var body = Encoding.UTF8.GetBytes("\"" + DateTime.UtcNow.ToString("o") + "\"");
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
