// Stand-in for Android.App and Android.Content (Mono.Android): contexts, the application,
// activities and fragments with Android's lifecycle order, dialogs and the alert-dialog builder,
// intents, shared preferences and resources. The device (Android.Emulation.Device) drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Emulation;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";

        internal static Device Phone => Device.Current ?? throw new InvalidOperationException("The device is switched off");

        public virtual Resources Resources => Phone.Resources;
        public virtual Context ApplicationContext => Phone.Application;
        public virtual Java.Lang.Object GetSystemService(string name) => Phone.GetSystemService(name);
        public virtual void StartActivity(Intent intent) => Phone.StartActivity(intent);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Phone.GetSharedPreferences(name);

        public virtual Java.IO.File GetDatabasePath(string name)
        {
            var folder = System.IO.Path.Combine(Phone.DataFolder, "databases");
            Directory.CreateDirectory(folder);
            return new Java.IO.File(System.IO.Path.Combine(folder, name));
        }

        public int ThemeResId { get; private set; }

        /// <summary>
        /// This stub only records the id, where Android also applies the theme's styles to the
        /// context.
        /// </summary>
        public virtual void SetTheme(int resid) => ThemeResId = resid;
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context @base)
        {
            BaseContext = @base;
        }

        public Context BaseContext { get; internal set; }
    }

    public enum FileCreationMode
    {
        /// <summary>
        /// Only Private is defined, where Android's FileCreationMode also has Append,
        /// WorldReadable, WorldWriteable and others; GetSharedPreferences ignores the mode in this
        /// stub.
        /// </summary>
        Private = 0
    }

    public class Intent : Java.Lang.Object
    {
        /// <summary>
        /// The context is ignored and only the class is kept, where Android builds a component name
        /// from the context's package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>The activity class this intent starts.</summary>
        public Type Component { get; }
        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value)
        {
            Extras.PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras.GetString(name);

        /// <summary>
        /// This text differs from Android's, which names the component as cmp=package/class among
        /// its other fields.
        /// </summary>
        public override string ToString() => "Intent { " + Component?.Name + " }";
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public interface IDialogInterfaceOnKeyListener
    {
        bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e);
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept in memory and written to an XML file (Android's own format) on each commit.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal SharedPreferences(string file)
        {
            this.file = file;
            // Only string entries are read, while Android's file also holds int, long, float,
            // boolean and set entries. Because Commit writes back only what was read or put, any
            // such entries would be dropped.
            if (File.Exists(file))
                foreach (var entry in XDocument.Load(file).Root.Elements("string"))
                    values[(string)entry.Attribute("name")] = entry.Value;
        }

        public IDictionary<string, object> All { get { lock (values) return values.ToDictionary(v => v.Key, v => (object)v.Value); } }

        public bool Contains(string key)
        {
            lock (values) return values.ContainsKey(key);
        }

        public string GetString(string key, string defValue)
        {
            lock (values) return values.TryGetValue(key, out var value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, string> changes = new Dictionary<string, string>();
            bool clear;

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            /// <summary>A null value removes the key, as on Android.</summary>
            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key) => PutString(key, null);

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            /// <summary>
            /// Writes synchronously and returns true; a failed write throws here, where Android's
            /// Commit returns false.
            /// </summary>
            public bool Commit()
            {
                lock (owner.values)
                {
                    if (clear)
                        owner.values.Clear();
                    foreach (var change in changes)
                    {
                        if (change.Value == null)
                            owner.values.Remove(change.Key);
                        else
                            owner.values[change.Key] = change.Value;
                    }
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(owner.file));
                    new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                        new XElement("map", owner.values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value))))
                        .Save(owner.file);
                }
                return true;
            }

            /// <summary>
            /// Android's Apply updates memory at once and writes the file in the background; here
            /// it is a full synchronous Commit.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: ids from its Resource class (named by [assembly: ResourceDesigner]),
    /// layouts, menus and values from the XML files it embeds (layout/X.xml, menu/X.xml, values/X.xml).
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        const string AndroidPackage = "android";
        // Framework ids the app looks up by name; tabhost, tabs and tabcontent are Android.Resource.Id's.
        static readonly Dictionary<string, int> FrameworkIds = new Dictionary<string, int>
        {
            ["tabhost"] = Android.Resource.Id.TabHost,
            ["tabs"] = Android.Resource.Id.Tabs,
            ["tabcontent"] = Android.Resource.Id.TabContent,
            ["title"] = Android.Resource.Id.Title,
            ["titleDivider"] = 0x0102f001
        };

        readonly Assembly app;
        readonly Dictionary<int, (string type, string name)> byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string type, string name), int> byName = new Dictionary<(string, string), int>();
        readonly Dictionary<(string type, string name), string> values = new Dictionary<(string, string), string>();

        internal Resources(Assembly app)
        {
            this.app = app;
            var designer = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            var resource = designer == null ? null : app.GetType(designer.FullName);
            foreach (var kind in resource?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                var type = kind.Name == "Attribute" ? "attr" : kind.Name.ToLowerInvariant();
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetRawConstantValue();
                    byId[id] = (type, field.Name);
                    byName[(type, field.Name)] = id;
                }
            }
            // Only the unqualified values/ folder is read; Android also picks folders such as
            // values-fr or values-land to match the device's configuration.
            foreach (var name in app.GetManifestResourceNames().Where(n => n.StartsWith("values/", StringComparison.Ordinal)))
                using (var stream = app.GetManifestResourceStream(name))
                    foreach (var value in XDocument.Load(stream).Root.Elements())
                        values[(value.Name.LocalName, (string)value.Attribute("name"))] = value.Value.Trim();
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var package = defPackage;
            var colon = name.IndexOf(':');
            if (colon >= 0)
            {
                package = name.Substring(0, colon);
                name = name.Substring(colon + 1);
            }
            var slash = name.IndexOf('/');
            var type = slash >= 0 ? name.Substring(0, slash) : defType;
            name = name.Substring(slash + 1);
            // Only the five names in FrameworkIds resolve. Any other android: name, or a type
            // other than id, gives 0, whereas Android resolves every public framework resource.
            if (package == AndroidPackage)
                return type == "id" && FrameworkIds.TryGetValue(name, out var framework) ? framework : 0;
            return byName.TryGetValue((type, name.Replace('.', '_')), out var id) ? id : 0;
        }

        public Color GetColor(int id) => Color.ParseColor(Value("color", id));

        public string GetString(int id) => Value("string", id);

        string Value(string type, int id)
        {
            if (!byId.TryGetValue(id, out var entry) || entry.type != type || !values.TryGetValue(entry, out var value))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return value;
        }

        internal string Name(int id) => byId.TryGetValue(id, out var entry) ? entry.name : null;

        /// <summary>Reads "@string/x" as that string, anything else as it is.</summary>
        internal string Text(string reference)
        {
            if (reference != null && reference.StartsWith("@string/", StringComparison.Ordinal)
                && values.TryGetValue(("string", reference.Substring(8)), out var text))
                return text;
            return reference;
        }

        /// <summary>The id an XML attribute names: "@+id/x", "@id/x" or "@android:id/x".</summary>
        internal int Id(string reference)
        {
            if (reference.StartsWith("@android:", StringComparison.Ordinal))
                return GetIdentifier(reference.Substring(1), null, null);
            return GetIdentifier(reference.TrimStart('@', '+'), null, app.GetName().Name);
        }

        internal XDocument Xml(string type, int id)
        {
            if (!byId.TryGetValue(id, out var entry) || entry.type != type)
                throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " is no " + type);
            using (var stream = app.GetManifestResourceStream(type + "/" + entry.name + ".xml")
                ?? throw new NotFoundException("No file " + type + "/" + entry.name + ".xml"))
                return XDocument.Load(stream);
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }

    public class Application : ContextWrapper
    {
        public Application() : base(null)
        {
        }

        /// <summary>The application context of the device that is on.</summary>
        public static Android.Content.Context Context => Device.Current?.Application;
    }

    public class ActionBar : Java.Lang.Object
    {
        public bool DisplayShowHomeEnabled { get; private set; } = true;

        /// <summary>
        /// This stub only records the flag, where Android shows or hides the home icon in the
        /// action bar.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHomeEnabled = showHome;
    }

    enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }

    public class Activity : ContextThemeWrapper
    {
        string label;
        string title;
        View content;
        FragmentManager fragmentManager;
        Menu optionsMenu;
        readonly Dictionary<int, Dialog> managedDialogs = new Dictionary<int, Dialog>();

        public Activity() : base(null, 0)
        {
        }

        internal ActivityState State { get; private set; }
        internal bool NoHistory { get; private set; }

        internal void Attach(Application application, Intent intent, ActivityAttribute attribute)
        {
            BaseContext = application;
            Intent = intent;
            NoHistory = attribute?.NoHistory ?? false;
            // A missing label falls back to the class name, whereas Android shows the
            // application's label.
            label = Resources.Text(attribute?.Label) ?? GetType().Name;
        }

        public Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;
        public string Title { get => title ?? label; set => title = value; }
        public ActionBar ActionBar { get; } = new ActionBar();
        public Application Application => (Application)ApplicationContext;
        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        /// <summary>The view tree SetContentView gave (what the screen shows).</summary>
        public View ContentView => content;

        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public void SetContentView(View view) => content = view;

        public View FindViewById(int id) => content?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action) => Phone.RunOnUiThread(action);

        public void Finish() => Phone.Finish(this);

        public void InvalidateOptionsMenu() => optionsMenu = null;

        /// <summary>
        /// Empty, so no transition animation is set, unlike Android, which plays the given
        /// animations for the next activity change.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>The options menu, made by OnCreateOptionsMenu when first opened after an invalidation.</summary>
        public IMenu OptionsMenu
        {
            get
            {
                // OnPrepareOptionsMenu is never called, whereas Android calls it each time before
                // the menu shows.
                if (optionsMenu == null)
                {
                    optionsMenu = new Menu(this);
                    OnCreateOptionsMenu(optionsMenu);
                    FragmentManager.DispatchCreateOptionsMenu(optionsMenu, MenuInflater);
                }
                return optionsMenu;
            }
        }

        /// <summary>A dialog the activity manages: made once by OnCreateDialog, then shown again.</summary>
        public void ShowDialog(int id)
        {
            // Android calls OnPrepareDialog before each show; this stub has no such step, so a
            // reused dialog is shown as it was left.
            if (!managedDialogs.TryGetValue(id, out var dialog))
                managedDialogs[id] = dialog = OnCreateDialog(id, null);
            dialog?.Show();
        }

        protected virtual Dialog OnCreateDialog(int id, Bundle args) => null;

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            State = ActivityState.Created;
            FragmentManager.DispatchState(FragmentManager.Created);
        }

        internal void PerformStart()
        {
            FragmentManager.DispatchState(FragmentManager.ActivityCreated);
            OnStart();
            State = ActivityState.Started;
            FragmentManager.DispatchState(FragmentManager.Started);
        }

        internal void PerformRestart() => OnRestart();

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            FragmentManager.DispatchState(FragmentManager.Resumed);
        }

        internal void PerformPause()
        {
            FragmentManager.DispatchState(FragmentManager.Started);
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformStop()
        {
            FragmentManager.DispatchState(FragmentManager.ActivityCreated);
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            FragmentManager.DispatchState(FragmentManager.None);
            OnDestroy();
            State = ActivityState.Destroyed;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        /// <summary>Back finishes the activity unless a subclass takes the key.</summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back is handled here on key down, whereas Android only tracks the press in OnKeyDown
            // and calls OnBackPressed from OnKeyUp.
            if (keyCode != Keycode.Back)
                return false;
            OnBackPressed();
            return true;
        }

        /// <summary>
        /// This only finishes the activity; Android's OnBackPressed first pops the fragment back
        /// stack, which this stub does not keep.
        /// </summary>
        public virtual void OnBackPressed() => Finish();
    }

    public class Fragment : Java.Lang.Object
    {
        internal int State;
        internal int ContainerId;
        internal bool Detached;
        internal bool HasOptionsMenu;
        internal FragmentManager Manager;

        public Activity Activity { get; internal set; }
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public FragmentManager FragmentManager => Manager;
        /// <summary>
        /// Throws NullReferenceException when the fragment is not attached, where Android throws
        /// IllegalStateException.
        /// </summary>
        public Resources Resources => Activity.Resources;
        public bool IsAdded => Manager != null && !Detached;
        public bool IsResumed => State == FragmentManager.Resumed;

        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;

        /// <summary>A long press on the view opens this fragment's context menu.</summary>
        public void RegisterForContextMenu(View view)
        {
            view.ContextMenuOwner = (menu, info) => OnCreateContextMenu(menu, view, info);
            view.ContextItemSelected = OnContextItemSelected;
        }

        public virtual void OnAttach(Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;
    }

    /// <summary>Keeps an activity's fragments in step with it: a fragment never runs ahead of its activity.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal const int None = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

        readonly Activity activity;
        readonly List<Fragment> fragments = new List<Fragment>();
        readonly List<Action> pending = new List<Action>();
        int state;

        internal FragmentManager(Activity activity)
        {
            this.activity = activity;
        }

        public IList<Fragment> Fragments => fragments.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => fragments.FirstOrDefault(f => f.Tag == tag);

        public bool ExecutePendingTransactions()
        {
            var work = pending.ToList();
            pending.Clear();
            foreach (var op in work)
                op();
            return work.Count > 0;
        }

        internal void Enqueue(IEnumerable<Action> ops) => pending.AddRange(ops);

        internal void Add(Fragment fragment, int containerId, string tag)
        {
            fragment.Manager = this;
            fragment.ContainerId = containerId;
            fragment.Tag = tag;
            fragments.Add(fragment);
            MoveTo(fragment, state);
        }

        internal void Remove(Fragment fragment)
        {
            if (!fragments.Remove(fragment))
                return;
            MoveTo(fragment, None);
            fragment.Manager = null;
        }

        internal void Detach(Fragment fragment)
        {
            fragment.Detached = true;
            MoveTo(fragment, Math.Min(state, Created));
        }

        internal void Attach(Fragment fragment)
        {
            fragment.Detached = false;
            MoveTo(fragment, state);
        }

        internal void DispatchState(int newState)
        {
            state = newState;
            foreach (var fragment in fragments.ToList())
                MoveTo(fragment, fragment.Detached ? Math.Min(newState, Created) : newState);
        }

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var fragment in fragments.Where(f => f.HasOptionsMenu && !f.Detached))
                fragment.OnCreateOptionsMenu(menu, inflater);
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item) =>
            fragments.Where(f => f.HasOptionsMenu && !f.Detached).Any(f => f.OnOptionsItemSelected(item));

        void MoveTo(Fragment f, int target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    case None:
                        f.Activity = activity;
                        f.OnAttach(activity);
                        f.OnCreate(null);
                        break;
                    case Created:
                        CreateView(f);
                        f.OnActivityCreated(null);
                        break;
                    case ActivityCreated:
                        f.OnStart();
                        (f as DialogFragment)?.Dialog?.Show();
                        break;
                    case Started:
                        f.OnResume();
                        break;
                }
                f.State++;
            }
            while (f.State > target)
            {
                switch (f.State)
                {
                    case Resumed:
                        f.OnPause();
                        break;
                    case Started:
                        f.OnStop();
                        break;
                    case ActivityCreated:
                        f.OnDestroyView();
                        f.View?.Parent?.RemoveView(f.View);
                        (f as DialogFragment)?.Dialog?.Dismiss();
                        f.View = null;
                        break;
                    case Created:
                        f.OnDestroy();
                        f.OnDetach();
                        f.Activity = null;
                        break;
                }
                f.State--;
            }
        }

        void CreateView(Fragment f)
        {
            var container = f.ContainerId != 0 ? activity.FindViewById<ViewGroup>(f.ContainerId) : null;
            var dialogFragment = f as DialogFragment;
            dialogFragment?.CreateDialog();
            f.View = f.OnCreateView(activity.LayoutInflater, container, null);
            if (f.View == null)
                return;
            if (dialogFragment != null)
                dialogFragment.Dialog.SetContentView(f.View);
            else
                container?.AddView(f.View);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() => manager.Add(fragment, containerViewId, tag));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);

        public FragmentTransaction Remove(Fragment fragment)
        {
            ops.Add(() => manager.Remove(fragment));
            return this;
        }

        public FragmentTransaction Attach(Fragment fragment)
        {
            ops.Add(() => manager.Attach(fragment));
            return this;
        }

        public FragmentTransaction Detach(Fragment fragment)
        {
            ops.Add(() => manager.Detach(fragment));
            return this;
        }

        /// <summary>
        /// Returns 0 and may be called more than once, whereas Android returns the back-stack index
        /// or -1, and throws if a transaction is committed twice.
        /// </summary>
        public int Commit()
        {
            manager.Enqueue(ops);
            Context.Phone.Post(() => manager.ExecutePendingTransactions());
            return 0;
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        internal void CreateDialog()
        {
            Dialog = OnCreateDialog(null);
            Dialog.DismissEvent += (sender, e) => Manager?.Remove(this);
        }

        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        /// <summary>Closes the dialog and removes the fragment, as Android does even before the dialog shows.</summary>
        public void Dismiss()
        {
            Dialog?.Dismiss();
            Manager?.BeginTransaction().Remove(this).Commit();
        }
    }

    /// <summary>A window over an activity: a title, a divider under it, and content.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly LinearLayout window;
        readonly TextView titleView;
        readonly FrameLayout contentFrame;
        bool created;
        bool cancelable = true;
        IDialogInterfaceOnKeyListener keyListener;

        public Dialog(Context context) : this(context, 0)
        {
        }

        public Dialog(Context context, int themeResId)
        {
            Context = themeResId != 0 ? new ContextThemeWrapper(context, themeResId) : context;
            window = new LinearLayout(Context);
            titleView = new TextView(Context) { Id = Android.Resource.Id.Title };
            contentFrame = new FrameLayout(Context);
            window.AddView(titleView);
            window.AddView(new View(Context) { Id = Context.Resources.GetIdentifier("android:id/titleDivider", null, null) });
            window.AddView(contentFrame);
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public string Title => titleView.Text;
        /// <summary>The view the dialog shows under its title.</summary>
        public View ContentView => contentFrame.ChildCount > 0 ? contentFrame.GetChildAt(0) : null;

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        internal Activity OwnerActivity
        {
            get
            {
                for (var context = Context; context != null; context = (context as ContextWrapper)?.BaseContext)
                    if (context is Activity activity)
                        return activity;
                return null;
            }
        }

        public void SetTitle(string title) => titleView.Text = title;

        public void SetContentView(View view)
        {
            contentFrame.RemoveAllViews();
            contentFrame.AddView(view);
        }

        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));

        public View FindViewById(int id) => window.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void SetCancelable(bool flag) => cancelable = flag;

        public void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener) => keyListener = onKeyListener;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void Show()
        {
            Context.Phone.CheckUiThread("show a dialog");
            if (IsShowing)
                return;
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            IsShowing = true;
            Context.Phone.Shown(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Closes the dialog; safe from any thread.</summary>
        public void Dismiss()
        {
            var phone = Device.Current;
            if (phone != null && !phone.IsUiThread)
            {
                phone.Post(Dismiss);
                return;
            }
            if (!IsShowing)
                return;
            IsShowing = false;
            phone?.Dismissed(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        internal void OnBackKey()
        {
            if (keyListener != null && keyListener.OnKey(this, Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back)))
                return;
            if (cancelable)
                Cancel();
        }

        /// <summary>The title, then each text, field and button of the content that shows (a text with its colour).</summary>
        internal virtual string Describe() => Title + Content(ContentView);

        /// <summary>The dialog as the screen shows it: title, message, fields, list and buttons.</summary>
        public override string ToString() => Describe();

        /// <summary>The first text field the dialog shows (one that takes typing first), or null.</summary>
        public EditText Field
        {
            get
            {
                var fields = Shown(ContentView).OfType<EditText>().ToList();
                return fields.FirstOrDefault(f => f.Enabled && f.Focusable) ?? fields.FirstOrDefault();
            }
        }

        /// <summary>The view and the views inside it, in order, leaving out those hidden.</summary>
        internal static IEnumerable<View> Shown(View view) =>
            view == null || view.Visibility != ViewStates.Visible ? Enumerable.Empty<View>()
            : new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Shown(group.GetChildAt(i))) : Enumerable.Empty<View>());

        /// <summary>The texts (with their colour), fields and buttons a view shows.</summary>
        internal static string Content(View view) => string.Concat(Shown(view).Select(shown =>
            shown is Button button ? " [" + button.Text + "]"
            : shown is EditText field ? " | field \"" + field.Text + "\"" + (field.Enabled && field.Focusable ? "" : " (read-only)")
            : shown is TextView text && text.Text != "" ? " | " + text.Text + (text.Background == null ? "" : " " + text.Background) : ""));
    }

    public class AlertDialog : Dialog
    {
        string message;
        View customView;
        string[] items;
        EventHandler<DialogClickEventArgs> itemHandler;
        readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttonSpecs =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();
        readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();
        // Android lays the buttons out left to right in this order.
        static readonly DialogButtonType[] ButtonOrder = { DialogButtonType.Neutral, DialogButtonType.Negative, DialogButtonType.Positive };

        protected internal AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public string Message => message;
        public IList<string> Items => items ?? new string[0];
        /// <summary>The buttons as shown, left to right (none before Show).</summary>
        public IReadOnlyList<Button> Buttons => ButtonOrder.Where(buttons.ContainsKey).Select(b => buttons[b]).ToList();

        public void SetMessage(string message) => this.message = message;

        public void SetView(View view) => customView = view;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) =>
            buttonSpecs[(DialogButtonType)whichButton] = (text, handler);

        internal void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
        {
            this.items = items;
            itemHandler = handler;
        }

        /// <summary>The button of that kind; buttons exist only once the dialog has been shown.</summary>
        public Button GetButton(int whichButton) => buttons.TryGetValue((DialogButtonType)whichButton, out var button) ? button : null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            var body = new LinearLayout(Context);
            // The message view is given no id, where Android's message view has
            // android:id/message.
            if (message != null)
                body.AddView(new TextView(Context) { Text = message });
            if (customView != null)
                body.AddView(customView);
            SetContentView(body);
            // The buttons are made but never added to the view tree, and the items are never shown
            // as views, so Field and FindViewById see neither; Android lays out a button bar and a
            // list.
            foreach (var kind in ButtonOrder.Where(buttonSpecs.ContainsKey))
            {
                var spec = buttonSpecs[kind];
                var button = new Button(Context) { Text = spec.text };
                button.DefaultClick = () =>
                {
                    spec.handler?.Invoke(this, new DialogClickEventArgs((int)kind));
                    Dismiss();
                };
                buttons[kind] = button;
            }
        }

        internal void PickItem(int which)
        {
            itemHandler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        internal override string Describe() =>
            Title + (message == null ? "" : ": " + message) + Content(customView)
            + (items == null ? "" : " | list: " + string.Join(", ", items))
            + string.Concat(Buttons.Select(b => " [" + b.Text + (b.Enabled ? "" : " (disabled)") + "]"));

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly int themeResId;
            string title;
            string message;
            View view;
            string[] items;
            EventHandler<DialogClickEventArgs> itemHandler;
            bool cancelable = true;
            IDialogInterfaceOnKeyListener keyListener;
            readonly List<(DialogButtonType kind, string text, EventHandler<DialogClickEventArgs> handler)> buttons =
                new List<(DialogButtonType, string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                this.context = context;
                this.themeResId = themeResId;
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                this.items = items;
                itemHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(DialogButtonType.Negative, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(DialogButtonType.Neutral, text, handler);

            Builder AddButton(DialogButtonType kind, string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add((kind, text, handler));
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            public Builder SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener)
            {
                keyListener = onKeyListener;
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(context, themeResId);
                if (title != null)
                    dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.SetView(view);
                if (items != null)
                    dialog.SetItems(items, itemHandler);
                foreach (var button in buttons)
                    dialog.SetButton((int)button.kind, button.text, button.handler);
                dialog.SetCancelable(cancelable);
                dialog.SetOnKeyListener(keyListener);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>A dialog with a spinning wheel, a title and a message.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context, 0)
        {
        }

        /// <summary>
        /// The value is only stored and nothing draws a wheel or a bar, where Android shows a
        /// spinner when Indeterminate is set.
        /// </summary>
        public bool Indeterminate { get; set; }

        public static ProgressDialog Show(Android.Content.Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var dialog = new ProgressDialog(context) { Indeterminate = indeterminate };
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.SetCancelable(cancelable);
            dialog.Show();
            return dialog;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        /// <summary>Month runs 0 to 11, as on Android.</summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context, 0)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            SetView(DatePicker);
            // Fixed English texts, where Android takes the button texts from its localised
            // framework strings.
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
            SetButton((int)DialogButtonType.Positive, "OK", (sender, e) => listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
        }

        public DatePicker DatePicker { get; }

        internal override string Describe() =>
            "date " + DatePicker.Year + "-" + (DatePicker.Month + 1) + "-" + DatePicker.DayOfMonth + string.Concat(Buttons.Select(b => " [" + b.Text + "]"));
    }
}
