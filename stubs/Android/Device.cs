// Stand-in for the Android device itself (no phone, emulator or window system here): one UI
// thread whose looper runs posted actions, the activity stack driven in Android's lifecycle order,
// the dialogs and toasts on screen (recorded and printed), shared preferences and databases in the
// data folder, and a network a caller can switch off. A start or a test boots it, launches the
// MainLauncher activity and acts as the user: run on the UI thread, press Back, type, click, press
// a dialog button, pick a list item or a menu item, then read what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Emulation
{
    public sealed class Device : IDisposable
    {
        public static Device Current { get; private set; }

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread uiThread;
        readonly object idleLock = new object();
        readonly List<Activity> stack = new List<Activity>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly List<string> toasts = new List<string>();
        readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        int pending;
        Exception crash;

        Device(Assembly app, string dataFolder)
        {
            App = app;
            DataFolder = Path.GetFullPath(Path.Combine(dataFolder ?? Environment.GetEnvironmentVariable("FOODSAFETY_DATA") ?? "data", "FoodSafetyDroid"));
            Directory.CreateDirectory(DataFolder);
            Resources = new Resources(app);
            Current = this;
            Application = new Application();
            uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Looper.MainLooper = new Looper(this, uiThread);
            uiThread.Start();
        }

        /// <summary>Powers on a device with the app (the assembly holding its activities and Resource class) installed.</summary>
        public static Device Boot(Assembly app, string dataFolder = null)
        {
            Current?.Dispose();
            return new Device(app, dataFolder);
        }

        public Assembly App { get; }
        /// <summary>The app's private folder: shared_prefs/ and databases/ (FOODSAFETY_DATA, else ./data).</summary>
        public string DataFolder { get; }
        public Application Application { get; }
        public Resources Resources { get; }
        public TextWriter Output { get; set; } = Console.Out;
        /// <summary>Whether the phone has a network (Wi-Fi); a caller may switch it off.</summary>
        public bool NetworkConnected { get; set; } = true;
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(60);

        public IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToList(); } }
        /// <summary>The activity in front, or null when the app has closed.</summary>
        public Activity TopActivity { get { lock (stack) return stack.LastOrDefault(a => !a.IsFinishing); } }
        public IReadOnlyList<Dialog> ShowingDialogs { get { lock (dialogs) return dialogs.ToList(); } }
        /// <summary>The dialog in front: the last one shown over the activity in front that still shows, or null.</summary>
        public Dialog ShowingDialog
        {
            get
            {
                var front = TopActivity;
                lock (dialogs)
                    return dialogs.LastOrDefault(d => d.OwnerActivity == null || d.OwnerActivity == front);
            }
        }
        public IReadOnlyList<string> Toasts { get { lock (toasts) return toasts.ToList(); } }
        public string LastToast { get { lock (toasts) return toasts.LastOrDefault(); } }
        public bool IsUiThread => Thread.CurrentThread == uiThread;

        internal void Print(string line) => Output?.WriteLine(line);

        // ---- the UI thread ----

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Crash(e);
                }
                finally
                {
                    Done();
                }
            }
        }

        void Crash(Exception e)
        {
            var args = new Android.Runtime.RaiseThrowableEventArgs(e);
            Android.Runtime.AndroidEnvironment.Raise(args);
            if (args.Handled)
                return;
            Print("[crash] FATAL EXCEPTION: main " + e);
            crash = crash ?? e;
        }

        internal void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                Done();
            }
        }

        void Done()
        {
            if (Interlocked.Decrement(ref pending) == 0)
                lock (idleLock)
                    Monitor.PulseAll(idleLock);
        }

        /// <summary>Runs the action at once on the UI thread, else posts it there.</summary>
        public void RunOnUiThread(Action action)
        {
            if (IsUiThread)
                action();
            else
                Post(action);
        }

        /// <summary>
        /// Waits until the UI thread has nothing queued and no async handler it started is still
        /// running; throws what crashed the app meanwhile.
        /// </summary>
        public void WaitIdle()
        {
            if (IsUiThread)
                throw new InvalidOperationException("WaitIdle cannot be called on the UI thread");
            var deadline = DateTime.UtcNow + IdleTimeout;
            lock (idleLock)
            {
                while (Volatile.Read(ref pending) > 0)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        throw new TimeoutException("The UI thread did not become idle within " + IdleTimeout);
                    Monitor.Wait(idleLock, left < TimeSpan.FromMilliseconds(100) ? left : TimeSpan.FromMilliseconds(100));
                }
            }
            var failure = Interlocked.Exchange(ref crash, null);
            if (failure != null)
                throw new InvalidOperationException("The app crashed: " + failure.Message, failure);
        }

        /// <summary>Runs the action on the UI thread, as a user's touch would, and waits until the UI is idle.</summary>
        public void Run(Action action)
        {
            Post(action);
            WaitIdle();
        }

        public T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            readonly Device device;

            public UiSynchronizationContext(Device device)
            {
                this.device = device;
            }

            public override void Post(SendOrPostCallback d, object state) => device.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (device.IsUiThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    device.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override void OperationStarted() => Interlocked.Increment(ref device.pending);

            public override void OperationCompleted() => device.Done();

            public override SynchronizationContext CreateCopy() => this;
        }

        internal void CheckUiThread(string what)
        {
            if (!IsUiThread)
                throw new Android.Util.AndroidRuntimeException("Only the UI thread may " + what);
        }

        // ---- activities ----

        /// <summary>Launches the activity marked MainLauncher, as tapping the app's icon does, and waits until the UI is idle.</summary>
        public Activity LaunchMainActivity()
        {
            var launcher = App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity of " + App.GetName().Name + " is MainLauncher");
            Post(() => StartActivity(new Intent(Application, launcher)));
            WaitIdle();
            return TopActivity;
        }

        internal void StartActivity(Intent intent) => Post(() => Launch(intent));

        void Launch(Intent intent)
        {
            var type = intent.Component ?? throw new ActivityNotFoundException("No activity handles " + intent);
            var previous = TopActivity;
            if (previous != null && previous.State == ActivityState.Resumed)
                Pause(previous);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Attach(Application, intent, type.GetCustomAttribute<ActivityAttribute>());
            lock (stack)
                stack.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                Destroy(activity);
                if (previous != null && previous.State != ActivityState.Resumed)
                    BringToFront(previous);
                return;
            }
            activity.PerformStart();
            Resume(activity);
            if (previous != null)
            {
                Stop(previous);
                if (previous.IsFinishing || previous.NoHistory)
                    Destroy(previous);
            }
        }

        internal void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Post(() =>
            {
                if (activity.State == ActivityState.Destroyed)
                    return;
                bool wasInFront = activity.State == ActivityState.Resumed;
                if (wasInFront)
                    Pause(activity);
                var next = TopActivity;
                if (wasInFront && next != null)
                    BringToFront(next);
                Stop(activity);
                Destroy(activity);
                if (TopActivity == null)
                    Print("[device] no activity left: the app has closed");
            });
        }

        void BringToFront(Activity activity)
        {
            if (activity.State == ActivityState.Stopped)
            {
                activity.PerformRestart();
                activity.PerformStart();
            }
            Resume(activity);
        }

        void Resume(Activity activity)
        {
            activity.PerformResume();
            Print("[activity] " + activity.GetType().Name + ": " + activity.Title);
        }

        void Pause(Activity activity) => activity.PerformPause();

        void Stop(Activity activity)
        {
            if (activity.State == ActivityState.Paused)
                activity.PerformStop();
        }

        void Destroy(Activity activity)
        {
            if (activity.State == ActivityState.Resumed)
                activity.PerformPause();
            Stop(activity);
            activity.IsFinishing = true;
            activity.PerformDestroy();
            lock (stack)
                stack.Remove(activity);
            foreach (var dialog in ShowingDialogs.Where(d => d.OwnerActivity == activity))
                dialog.Dismiss();
        }

        // ---- what the screen shows ----

        internal void Shown(Dialog dialog)
        {
            lock (dialogs)
                dialogs.Add(dialog);
            Print("[dialog] " + dialog.Describe());
        }

        internal void Dismissed(Dialog dialog)
        {
            lock (dialogs)
                dialogs.Remove(dialog);
        }

        internal void Shown(Toast toast)
        {
            lock (toasts)
                toasts.Add(toast.Text);
            Print("[toast] " + toast.Text);
        }

        // ---- what a user does ----

        /// <summary>Presses the Back key: an open context menu closes, else the dialog in front gets it, else the activity in front.</summary>
        public void PressBack() => Run(() =>
        {
            var dialog = ShowingDialog;
            if (contextMenu != null)
                contextMenu = null;
            else if (dialog != null)
                dialog.OnBackKey();
            else
                TopActivity?.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
        });

        /// <summary>Types into a field: its text becomes the given text.</summary>
        public void TypeText(TextView field, string text) => Run(() => field.Text = text);

        /// <summary>Taps a view; a disabled or hidden one ignores the tap, as on a phone.</summary>
        public void Click(View view) => Run(() =>
        {
            if (view.Enabled && view.Visibility == ViewStates.Visible)
                view.PerformClick();
        });

        /// <summary>Presses the button with this label on the dialog in front (its own buttons, else those of its content).</summary>
        public void PressButton(string label)
        {
            var dialog = ShowingDialog ?? throw new InvalidOperationException("No dialog is showing");
            var button = ((dialog as AlertDialog)?.Buttons ?? Enumerable.Empty<Button>()).Concat(Dialog.Shown(dialog.ContentView).OfType<Button>())
                .FirstOrDefault(b => b.Text == label)
                ?? throw new InvalidOperationException("The dialog '" + dialog.Title + "' has no button " + label);
            Click(button);
        }

        /// <summary>Taps the entry with this text in the list of the dialog in front.</summary>
        public void PickItem(string item)
        {
            var dialog = ShowingDialog as AlertDialog ?? throw new InvalidOperationException("No alert dialog is showing");
            int which = dialog.Items.IndexOf(item);
            if (which < 0)
                throw new InvalidOperationException("The dialog '" + dialog.Title + "' lists no " + item);
            Run(() => dialog.PickItem(which));
        }

        /// <summary>Opens the options menu of the activity in front and picks the item with this id.</summary>
        public void PickMenuItem(int itemId) => Run(() =>
        {
            var activity = TopActivity ?? throw new InvalidOperationException("No activity is showing");
            var item = activity.OptionsMenu.FindItem(itemId) ?? throw new InvalidOperationException(activity.GetType().Name + " has no menu item " + itemId);
            Print("[menu] " + item.Title);
            if (!activity.OnOptionsItemSelected(item))
                activity.FragmentManager.DispatchOptionsItemSelected(item);
        });

        Menu contextMenu;
        View contextMenuView;

        /// <summary>The context menu a long press opened, until an item is picked.</summary>
        public Menu ShowingContextMenu => contextMenu;

        /// <summary>Long-presses a view registered for a context menu; info names the pressed row (as an ExpandableListContextMenuInfo does).</summary>
        public void LongPress(View view, IContextMenuContextMenuInfo info = null) => Run(() =>
        {
            var owner = view.ContextMenuOwner ?? throw new InvalidOperationException(view + " has no context menu");
            var menu = new Menu(view.Context, info);
            owner(menu, info);
            if (menu.Size() == 0)
                return;
            contextMenu = menu;
            contextMenuView = view;
            Print("[menu] " + menu.HeaderTitle + " " + string.Join(", ", menu.Items.Select(i => i.Title)));
        });

        public void PickContextMenuItem(int itemId) => Run(() =>
        {
            var item = contextMenu?.FindItem(itemId) ?? throw new InvalidOperationException("No context menu shows item " + itemId);
            contextMenu = null;
            Print("[menu] " + item.Title);
            contextMenuView.ContextItemSelected?.Invoke(item);
        });

        // ---- storage and system services ----

        internal ISharedPreferences GetSharedPreferences(string name)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out var prefs))
                    preferences[name] = prefs = new SharedPreferences(Path.Combine(DataFolder, "shared_prefs", name + ".xml"));
                return prefs;
            }
        }

        internal Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case Context.ConnectivityService:
                    return new Android.Net.ConnectivityManager(this);
                case Context.InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Switches the phone off: the activity in front is paused and stopped first, as when the
        /// screen goes off, then the UI thread stops and nothing more is shown.
        /// </summary>
        public void Dispose()
        {
            if (!queue.IsAddingCompleted && !IsUiThread)
            {
                Post(() =>
                {
                    var front = TopActivity;
                    if (front != null && front.State == ActivityState.Resumed)
                        Pause(front);
                    if (front != null)
                        Stop(front);
                });
                try { WaitIdle(); } catch (Exception) { }
            }
            queue.CompleteAdding();
            if (!IsUiThread)
                uiThread.Join(TimeSpan.FromSeconds(5));
            if (Current == this)
                Current = null;
        }
    }
}
