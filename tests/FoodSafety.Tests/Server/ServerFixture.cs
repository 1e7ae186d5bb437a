/*
 * Prepares each test: it picks a free loopback port, starts the server program on it with a fresh
 * data folder under the temp path, and resets the MvvmCross IoC container. The container gets the
 * core's DataConnection and Settings plus small in-memory doubles for the dispatcher, secure
 * storage, HTTP client, connection status and indicator. Messenger and Store are static, so the
 * core singletons that keep the first services they resolve see the same objects in every test.
 * For that reason the constructor clears the queue and sets BaseUri and the manager date afresh
 * each time. Dispose unsubscribes watchers, stops the server if it is still set, and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Entities;
using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using FoodSafety.Core.Services.DataConnection;
using FoodSafety.Core.Utilities;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FoodSafety.Tests.Server
{
    /// <summary>
    /// Starts the server stand-in on a free 127.0.0.1 port with its own data folder, and registers
    /// the core's DataConnection and Settings beside small doubles of the platform services.
    /// </summary>
    public abstract class ServerFixture : IDisposable
    {
        // The core's singletons (ReplicationController, TasksController) keep the services they
        // first resolve, so every test shares these two.
        protected static readonly IMvxMessenger Messenger = new MvxMessengerHub();
        /// <summary>
        /// The store is shared by all tests, so the constructor clears its Queue and no test sees
        /// another's offline changes.
        /// </summary>
        protected static readonly OfflineStore Store = new OfflineStore();

        /// <summary>
        /// A new GUID per fixture instance gives each test its own folder, which Dispose deletes.
        /// </summary>
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "foodsafety-server-" + Guid.NewGuid().ToString("N"));
        protected readonly string Url;
        protected WebApplication Server;
        readonly List<MvxSubscriptionToken> tokens = new List<MvxSubscriptionToken>();

        protected ServerFixture()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped straight away so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Server = FoodSafetyServer.Program.Start(Url, DataFolder);

            // Initialize starts a fresh container, so registrations do not carry over between
            // tests, although the static fields do.
            MvxSimpleIoCContainer.Initialize();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new InlineDispatcher());
            Mvx.RegisterSingleton(Messenger);
            Mvx.RegisterSingleton<ISecurePersistance>(new MemorySecurePersistance());
            Mvx.RegisterType<IHttpClientCreator, PlainHttpClientCreator>();
            // Settings is built on first Resolve, which the BaseUri assignment below triggers.
            Mvx.LazyConstructAndRegisterSingleton<IAppSettings, Settings>();
            // RegisterType builds a new DataConnection on each Resolve.
            Mvx.RegisterType<IDataConnection, DataConnection>();
            Mvx.RegisterSingleton<IDataService>(Store);
            Mvx.RegisterType<IConnectionStatusService, Online>();
            Mvx.RegisterType<IIndicatorService, NoIndicator>();
            Store.Queue.Clear();
            // Points the core at this fixture's server; it must run after the registrations so
            // Settings can be resolved.
            Mvx.Resolve<IAppSettings>().BaseUri = Url;
            // Resets any manager date left by an earlier test.
            SessionController.Instance.ManagerDate = DateTime.Today;
        }

        protected static string Today => DateTime.Today.ToString("yyyyMMdd");

        protected static TasksController Tasks => TasksController.Instance;

        /// <summary>Collects every message of one type published while the test runs.</summary>
        protected List<T> Watch<T>() where T : MvxMessage
        {
            var received = new List<T>();
            // The strong reference keeps the lambda subscribed, and the lock guards the list
            // because a message may be published from another thread, as during replication.
            tokens.Add(Messenger.Subscribe<T>(m => { lock (received) received.Add(m); }, MvxReference.Strong));
            return received;
        }

        protected static async System.Threading.Tasks.Task Login(string user, string password)
        {
            await new LoginEntity().LoginRequest(user, password, Messenger);
            // Fails the calling test at once if the login did not leave the session logged in.
            Assert.True(SessionController.Instance.IsLoggedIn);
        }

        public void Dispose()
        {
            foreach (var token in tokens)
                token.Dispose();
            // Server is null here when a test has already stopped it itself.
            Server?.DisposeAsync().AsTask().Wait();
            Directory.Delete(DataFolder, true);
        }
    }

    class InlineDispatcher : MvxMainThreadDispatcher
    {
        /// <summary>
        /// Runs the action at once on the caller's thread, so core code that asks for the main
        /// thread finishes before its call returns.
        /// </summary>
        public override bool RequestMainThreadAction(Action action)
        {
            action();
            return true;
        }
    }

    class MemorySecurePersistance : ISecurePersistance
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Takes no key and only reports whether anything at all is stored.
        /// </summary>
        public bool ContainsKey() => values.Count > 0;

        /// <summary>
        /// A missing key gives null, which the address test relies on for "serverData".
        /// </summary>
        public string Value(string key) => values.TryGetValue(key, out var value) ? value : null;

        public void Put(string key, string value) => values[key] = value;
    }

    class PlainHttpClientCreator : IHttpClientCreator
    {
        public HttpClient Create() => new HttpClient();
    }

    class Online : IConnectionStatusService
    {
        public bool IsOnline() => true;
    }

    class NoIndicator : IIndicatorService
    {
        public void ShowIndicator(string title, string message) { }

        public void HideIndicator() { }
    }

    /// <summary>The offline queue of tasks changed without a connection; nothing else is stored.</summary>
    public class OfflineStore : IDataService
    {
        public readonly List<JObject> Queue = new List<JObject>();

        public int UpdateTask(JObject task)
        {
            // Keeps one entry per taskNumber, so a later change to a task replaces the earlier one
            // and the queue holds only the latest state.
            Queue.RemoveAll(t => (string)t["taskNumber"] == (string)task["taskNumber"]);
            Queue.Add(task);
            return 1;
        }

        /// <summary>
        /// Turns each queued JSON object back into a Task.
        /// </summary>
        public List<Task> ModifiedTasks() => Queue.Select(t => t.ToObject<Task>()).ToList();

        public int DeleteAllTasks()
        {
            Queue.Clear();
            return 0;
        }

        public bool HasTask(string taskNumber) => Queue.Any(t => (string)t["taskNumber"] == taskNumber);

        /// <summary>
        /// Always false: this store never reports a task as locally modified.
        /// </summary>
        public bool TaskIsModified(string taskNumber) => false;

        public void AddAllTasksToCategory(IEnumerable<Task> tasks, Category category) { }

        public Dictionary<string, List<Task>> AllTasksByCategory() => new Dictionary<string, List<Task>>();

        public List<Category> AllCategories() => new List<Category>();

        /// <summary>
        /// These members throw NotSupportedException, so any call to them fails the test.
        /// </summary>
        public int AddTask(Task task, Category category) => throw new NotSupportedException();
        public int AddTask(JObject task, Category category) => throw new NotSupportedException();
        public Task TaskMatching(string taskNumber) => throw new NotSupportedException();
        public JObject TaskMatchingAsJson(string taskNumber) => throw new NotSupportedException();
        public List<Task> AllTasks() => throw new NotSupportedException();
        /// <summary>
        /// TaskCount counts only the queued changes.
        /// </summary>
        public int TaskCount => Queue.Count;
        public int UpdateTask(Task task) => throw new NotSupportedException();
        public int DeleteTask(Task task) => throw new NotSupportedException();
    }
}
