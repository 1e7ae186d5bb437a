// Stand-in for DeapExtensions (MvvmCross binding extensions for Android): the bindable
// expandable list view the app's layouts use, and the loader of its binding plugin. Layout
// bindings are not rebuilt here, so loading the plugin registers nothing.
using Android.Content;
using Android.Util;
using Android.Widget;
using Cirrious.CrossCore.Plugins;

namespace DeapExtensions.Binding
{
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
        }
    }
}

namespace DeapExtensions.Binding.Droid.Views
{
    /// <summary>An expandable list whose groups and children a binding fills.</summary>
    public class BindableExpandableListView : ExpandableListView
    {
        public BindableExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
