// Stand-in for Android.Widget (Mono.Android): text fields with input filters, buttons, layouts,
// the tab host, the expandable list with its packed positions, the date picker, and toasts (shown
// on the device, which records and prints them).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            Text = Context.Resources.Text(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "text"));
            Hint = Context.Resources.Text(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "hint"));
        }

        /// <summary>The text; a length filter cuts what is set, as it does on Android.</summary>
        public string Text
        {
            get => text;
            set
            {
                var filtered = value ?? "";
                // Only a LengthFilter is applied when text is set here. Android runs every filter
                // given to SetFilters, of any kind, over the text set on the view.
                foreach (var length in filters.OfType<InputFilterLengthFilter>())
                    if (filtered.Length > length.Max)
                        filtered = filtered.Substring(0, length.Max);
                text = filtered;
            }
        }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }

        public void SetFilters(IInputFilter[] filters)
        {
            // A null array counts as no filters in this stub. Android's setFilters throws
            // IllegalArgumentException on null.
            this.filters = filters ?? new IInputFilter[0];
            Text = text;
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The keyboard's action key (Next, Done) pressed in this field.</summary>
        public void OnEditorAction(ImeAction actionCode) =>
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class TabWidget : LinearLayout
    {
        public TabWidget(Context context) : base(context)
        {
        }

        public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>Tabs with indicators in its TabWidget; tapping an indicator makes its tab current.</summary>
    public class TabHost : FrameLayout
    {
        readonly List<TabSpec> specs = new List<TabSpec>();
        int current = -1;

        public TabHost(Context context) : base(context)
        {
        }

        public TabHost(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TabWidget TabWidget => FindViewById<TabWidget>(Android.Resource.Id.Tabs);
        public int CurrentTab => current;
        public string CurrentTabTag => current >= 0 ? specs[current].Tag : null;

        public event EventHandler<TabChangeEventArgs> TabChanged;

        public void Setup()
        {
            if (TabWidget == null)
                AddView(new TabWidget(Context) { Id = Android.Resource.Id.Tabs });
        }

        public TabSpec NewTabSpec(string tag) => new TabSpec(tag);

        public void AddTab(TabSpec tabSpec)
        {
            int index = specs.Count;
            specs.Add(tabSpec);
            var indicator = new TextView(Context) { Text = tabSpec.Label };
            indicator.Click += (sender, e) => SetCurrentTab(index);
            TabWidget.AddView(indicator);
            if (current == -1)
                SetCurrentTab(0);
        }

        public void SetCurrentTab(int index)
        {
            if (index < 0 || index >= specs.Count || index == current)
                return;
            current = index;
            TabChanged?.Invoke(this, new TabChangeEventArgs(specs[index].Tag));
        }

        public void SetCurrentTabByTag(string tag) => SetCurrentTab(specs.FindIndex(s => s.Tag == tag));

        public class TabSpec : Java.Lang.Object
        {
            internal TabSpec(string tag)
            {
                Tag = tag;
            }

            public string Tag { get; }
            internal string Label { get; private set; }

            public TabSpec SetIndicator(string label)
            {
                Label = label;
                return this;
            }
        }

        public class TabChangeEventArgs : EventArgs
        {
            public TabChangeEventArgs(string tabId)
            {
                TabId = tabId;
            }

            public string TabId { get; }
        }
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum PackedPositionType
    {
        Group = 0,
        Child = 1,
        Null = 2
    }

    /// <summary>
    /// A list of groups that open to show their children. A row is named by a packed position:
    /// the top bit set for a child, the group in bits 32-62, the child in bits 0-31.
    /// </summary>
    public class ExpandableListView : ListView
    {
        public const long PackedPositionValueNull = 0x00000000FFFFFFFFL;
        const long ChildBit = unchecked((long)0x8000000000000000UL);
        readonly HashSet<int> expanded = new HashSet<int>();

        public ExpandableListView(Context context) : base(context)
        {
        }

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<GroupExpandEventArgs> GroupExpand;

        public bool ExpandGroup(int groupPos)
        {
            if (!expanded.Add(groupPos))
                return false;
            GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPos));
            return true;
        }

        public bool CollapseGroup(int groupPos)
        {
            // As on Android, a view changes only on the UI thread (CalledFromWrongThreadException).
            Context.Phone.CheckUiThread("touch a view");
            return expanded.Remove(groupPos);
        }

        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);

        public static long GetPackedPositionForChild(int groupPosition, int childPosition) =>
            ChildBit | ((long)(groupPosition & 0x7FFFFFFF) << 32) | (childPosition & 0xFFFFFFFFL);

        public static long GetPackedPositionForGroup(int groupPosition) => (long)(groupPosition & 0x7FFFFFFF) << 32;

        public static PackedPositionType GetPackedPositionType(long packedPosition) =>
            packedPosition == PackedPositionValueNull ? PackedPositionType.Null
            : (packedPosition & ChildBit) != 0 ? PackedPositionType.Child : PackedPositionType.Group;

        public static int GetPackedPositionGroup(long packedPosition) =>
            packedPosition == PackedPositionValueNull ? -1 : (int)((packedPosition & 0x7FFFFFFF00000000L) >> 32);

        public static int GetPackedPositionChild(long packedPosition) =>
            GetPackedPositionType(packedPosition) == PackedPositionType.Child ? (int)(packedPosition & 0xFFFFFFFFL) : -1;

        public class GroupExpandEventArgs : EventArgs
        {
            public GroupExpandEventArgs(int groupPosition)
            {
                GroupPosition = groupPosition;
            }

            public int GroupPosition { get; }
        }

        public class ExpandableListContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public ExpandableListContextMenuInfo(View targetView, long packedPosition, long id)
            {
                TargetView = targetView;
                PackedPosition = packedPosition;
                Id = id;
            }

            public View TargetView { get; }
            public long PackedPosition { get; }
            public long Id { get; }
        }
    }

    public class CalendarView : View
    {
        public CalendarView(Context context) : base(context)
        {
        }

        public bool ShowWeekNumber { get; set; } = true;
    }

    /// <summary>A date: month runs 0 to 11, as on Android.</summary>
    public class DatePicker : ViewGroup
    {
        public DatePicker(Context context) : base(context)
        {
            CalendarView = new CalendarView(context);
            AddView(CalendarView);
        }

        /// <summary>
        /// The date stays 0, 0, 0 until UpdateDate is called, whereas Android's DatePicker starts
        /// on today's date. UpdateDate also stores its values as given, while Android keeps the
        /// date within the picker's minimum and maximum.
        /// </summary>
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public bool SpinnersShown { get; set; } = true;
        public bool CalendarViewShown { get; set; } = true;
        public CalendarView CalendarView { get; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        Toast(Context context, string text, ToastLength duration)
        {
            Context = context;
            Text = text;
            Duration = duration;
        }

        public Context Context { get; }
        public string Text { get; }
        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);

        public void Show()
        {
            // This stub lets a toast be shown only on the UI thread. Android accepts a toast from
            // any thread that has a Looper, and on a thread without one it already fails in
            // MakeText.
            Context.Phone.CheckUiThread("show a toast");
            Context.Phone.Shown(this);
        }
    }
}
