using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Android.Emulation;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services.DataConnection;
using FoodSafety.Core.ViewModels;
using Microsoft.AspNetCore.Builder;

namespace FoodSafety.Tests.Droid
{
    /// <summary>
    /// The Android app run as its start runs it: the server stand-in on a free 127.0.0.1 port, a
    /// data folder of its own, and the stand-in phone booted through the start's own code. Then
    /// the test acts as the user does.
    /// </summary>
    sealed class DroidApp : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "foodsafety-droid-" + Guid.NewGuid().ToString("N"));
        readonly List<WebApplication> servers = new List<WebApplication>();

        public DroidApp()
        {
            ServerUrl = StartServer();
            Launch();
        }

        public string ServerUrl { get; }
        public Device Phone { get; private set; }

        /// <summary>Starts (another) server stand-in and answers its url.</summary>
        public string StartServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            servers.Add(FoodSafetyServer.Program.Start(url, Path.Combine(folder, "server" + servers.Count)));
            return url;
        }

        /// <summary>Stops the server the app was first pointed at.</summary>
        public void StopFirstServer() => servers[0].StopAsync().Wait();

        /// <summary>Taps the app's icon, as a new process on the phone: the start boots the phone and launches the app.</summary>
        public void Launch()
        {
            Phone?.Dispose();
            NewProcess();
            Phone = FoodSafety.Droid.Start.Program.Boot(folder);
        }

        /// <summary>
        /// The core keeps its session, task lists and replication state, the services it first
        /// resolved, and its one HttpClient in statics: a new process starts them afresh.
        /// </summary>
        static void NewProcess()
        {
            typeof(DataConnection).GetField("httpClient", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            foreach (var type in new[] { typeof(SessionController), typeof(TasksController), typeof(ReplicationController) })
            {
                var instance = type.GetProperty("Instance").GetValue(null);
                var fresh = Activator.CreateInstance(type, true);
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    field.SetValue(instance, field.GetValue(fresh));
            }
        }

        public object ViewModel => ((IMvxAndroidView)Phone.TopActivity).ViewModel;

        /// <summary>Answers the first-run dialog with this url: types it, tests it, connects.</summary>
        public void ConnectTo(string url)
        {
            Phone.TypeText(Phone.ShowingDialog.Field, url);
            Phone.PressButton("Test");
            Phone.PressButton("Connect");
        }

        /// <summary>Fills the login fields and taps Login (what the layout's bindings do).</summary>
        public void LogIn(string userName, string password)
        {
            var login = (LoginViewModel)ViewModel;
            Phone.Run(() =>
            {
                login.UserName = userName;
                login.Password = password;
                login.LoginCommand.Execute(null);
            });
        }

        /// <summary>The tab labels the main screen shows, and the current tab.</summary>
        public (string[] labels, string current) Tabs()
        {
            var tabHost = Phone.TopActivity.FindViewById<TabHost>(Android.Resource.Id.TabHost);
            var labels = Enumerable.Range(0, tabHost.TabWidget.ChildCount).Select(i => ((TextView)tabHost.TabWidget.GetChildAt(i)).Text).ToArray();
            return (labels, tabHost.CurrentTabTag);
        }

        public void Dispose()
        {
            Phone?.Dispose();
            NewProcess();
            foreach (var server in servers)
            {
                server.StopAsync().Wait();
                server.DisposeAsync().AsTask().Wait();
            }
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
