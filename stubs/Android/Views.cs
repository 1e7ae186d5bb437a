// Stand-in for Android.Views (Mono.Android): views and view groups found by id, clicks a caller
// can raise, the layout inflater that builds views from the app's layout XML, menus and their
// inflater, context menus, keys and the input-method manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base)
        {
            if (themeResId != 0)
                SetTheme(themeResId);
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum SoftInput
    {
        StateHidden = 0x2,
        AdjustPan = 0x20
    }

    public enum Keycode
    {
        Back = 4,
        Menu = 82
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class View : Java.Lang.Object
    {
        EventHandler click;
        IBinder windowToken;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs is XmlAttributeSet xml)
                ApplyAttributes(xml);
        }

        /// <summary>Reads what this view takes from its layout XML element.</summary>
        internal virtual void ApplyAttributes(XmlAttributeSet attrs)
        {
            // Of the element's attributes, this stub reads only id, visibility, enabled and a
            // background written as a # colour. Android applies all of a view's layout attributes,
            // and also takes a background that names a drawable.
            var id = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "id");
            if (id != null)
                Id = Context.Resources.Id(id);
            switch (attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "visibility"))
            {
                case "gone":
                    Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    Visibility = ViewStates.Invisible;
                    break;
            }
            if (attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "enabled") == "false")
                Enabled = false;
            var background = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "background");
            if (background != null && background.StartsWith("#", StringComparison.Ordinal))
                Background = Android.Graphics.Color.ParseColor(background);
        }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewGroup Parent { get; internal set; }
        public bool Enabled { get; set; } = true;
        public bool Focusable { get; set; } = true;
        public ViewStates Visibility { get; set; }
        internal Android.Graphics.Color? Background;
        internal int BackgroundResource;
        /// <summary>
        /// A view with no parent gets a new Binder of its own here, so the token a view gives is
        /// never null. On Android, a view not attached to a window has a null window token. As a
        /// result, InputMethodManager below reports success for the token of any view of this stub.
        /// </summary>
        public IBinder WindowToken => Parent != null ? Parent.WindowToken : windowToken ?? (windowToken = new Android.OS.Binder());

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = color;

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;

        /// <summary>Adding a handler replaces the view's own click behaviour, as setOnClickListener does.</summary>
        public event EventHandler Click
        {
            add => click += value;
            remove => click -= value;
        }

        /// <summary>What a click does when no handler is set (a dialog button closes its dialog).</summary>
        internal Action DefaultClick;
        internal Action<IContextMenu, IContextMenuContextMenuInfo> ContextMenuOwner;
        internal Func<IMenuItem, bool> ContextItemSelected;

        public bool PerformClick()
        {
            if (click != null)
                click(this, EventArgs.Empty);
            else if (DefaultClick != null)
                DefaultClick();
            else
                return false;
            return true;
        }

        public virtual View FindViewById(int id) => id == Id ? this : null;

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public override string ToString()
        {
            var name = Id == -1 ? null : Context?.Resources.Name(Id);
            return GetType().Name + (name == null ? "" : " " + name);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            // A child that already has a parent is quietly moved to this group here. Android
            // throws IllegalStateException instead and requires RemoveView on the old parent
            // first.
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view))
                view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in children.ToList())
                RemoveView(child);
        }

        public override View FindViewById(int id)
        {
            if (id == Id)
                return this;
            foreach (var child in children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>The attributes of one element of a layout file.</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        internal const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
        readonly XElement element;

        internal XmlAttributeSet(XElement element)
        {
            this.element = element;
        }

        public int AttributeCount => element.Attributes().Count();

        public string GetAttributeValue(string namespaceURI, string name) =>
            (string)element.Attribute(XName.Get(name, namespaceURI ?? ""));
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    /// <summary>Builds the view tree of a layout file: each element becomes the view class it names.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(context.Resources.Xml("layout", resource).Root);
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement element)
        {
            var type = ViewType(element.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, context, new XmlAttributeSet(element));
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Create(child));
            return view;
        }

        static Type ViewType(string name)
        {
            var android = typeof(View).Assembly;
            if (!name.Contains('.'))
                return android.GetType("Android.Widget." + name) ?? android.GetType("Android.Views." + name)
                    ?? throw new InflateException("Unknown view " + name);
            var app = Emulation.Device.Current.App;
            return new[] { app }.Concat(app.GetReferencedAssemblies().Select(Assembly.Load)).Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                ?? throw new InflateException("Unknown view class " + name);
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void Clear();
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string title);
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    /// <summary>An options menu, or a context menu with its header and the info of the pressed row.</summary>
    public class Menu : Java.Lang.Object, IContextMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        internal Menu(Context context, IContextMenuContextMenuInfo menuInfo = null)
        {
            Context = context;
            MenuInfo = menuInfo;
        }

        internal Context Context { get; }
        public IContextMenuContextMenuInfo MenuInfo { get; }
        public string HeaderTitle { get; private set; }
        public IReadOnlyList<IMenuItem> Items => items;

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // groupId and order are ignored here, so items keep the order in which they are added.
            // Android sorts a menu's items by their order value.
            var item = new MenuItem(itemId, title, MenuInfo);
            items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem GetItem(int index) => items[index];

        public int Size() => items.Count;

        public void Clear() => items.Clear();

        public IContextMenu SetHeaderTitle(string title)
        {
            HeaderTitle = title;
            return this;
        }

        sealed class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int itemId, string title, IContextMenuContextMenuInfo menuInfo)
            {
                ItemId = itemId;
                Title = title;
                MenuInfo = menuInfo;
            }

            public int ItemId { get; }
            public string Title { get; }
            public IContextMenuContextMenuInfo MenuInfo { get; }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context)
        {
            this.context = context;
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var resources = context.Resources;
            int order = 0;
            // Only the item elements directly under the root are read, and of them only id and
            // title. Android's MenuInflater also takes group elements, submenus and the other item
            // attributes.
            foreach (var item in resources.Xml("menu", menuRes).Root.Elements("item"))
            {
                var attrs = new XmlAttributeSet(item);
                menu.Add(0, resources.Id(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "id")), order++,
                    resources.Text(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "title")));
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public enum ImeAction
    {
        None = 1,
        Go = 2,
        Next = 5,
        Done = 6
    }

    /// <summary>There is no soft keyboard on this device: hiding it always succeeds.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
