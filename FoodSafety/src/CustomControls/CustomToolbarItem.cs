using Xamarin.Forms;

namespace FoodSafety.CustomControls
{
    /// <summary>
    /// Toolbar item that can be hidden: with IsVisible false it takes itself out of
    /// ParentContentPage's toolbar, and puts itself back where it was when IsVisible turns true.
    /// </summary>
    public class CustomToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(
            nameof(IsVisible), typeof(bool), typeof(CustomToolbarItem), true,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomToolbarItem)bindable).OnVisibilityChanged());

        public static readonly BindableProperty ParentContentPageProperty = BindableProperty.Create(
            nameof(ParentContentPage), typeof(ContentPage), typeof(CustomToolbarItem),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomToolbarItem)bindable).OnVisibilityChanged());

        private int _index = -1;

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public ContentPage ParentContentPage
        {
            get => (ContentPage)GetValue(ParentContentPageProperty);
            set => SetValue(ParentContentPageProperty, value);
        }

        /// <summary>
        /// The toolbar is changed on a later turn of the main thread: the page may be walking its
        /// toolbar items, as it does when its binding context changes.
        /// </summary>
        private void OnVisibilityChanged()
        {
            Device.BeginInvokeOnMainThread(UpdateToolbar);
        }

        private void UpdateToolbar()
        {
            var toolbarItems = ParentContentPage?.ToolbarItems;
            if (toolbarItems == null)
            {
                return;
            }

            if (IsVisible && !toolbarItems.Contains(this))
            {
                toolbarItems.Insert(_index < 0 || _index > toolbarItems.Count ? toolbarItems.Count : _index, this);
            }
            else if (!IsVisible && toolbarItems.Contains(this))
            {
                _index = toolbarItems.IndexOf(this);
                // Out of the toolbar the item has no parent to take its binding context from, so
                // it keeps the page's, and its bindings keep working.
                BindingContext = ParentContentPage.BindingContext;
                toolbarItems.Remove(this);
            }
        }
    }
}
