using Xamarin.Forms;

namespace FoodSafety.CustomControls
{
    /// <summary>
    /// In case any item added in listview, to implement the deselct item.
    /// </summary>
    public partial class CustomListView : ListView
    {
        public CustomListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            // Clearing the selection after every tap and select keeps rows from staying
            // highlighted and lets the same row be tapped again.
            ItemTapped += (s, e) =>
            {
                if (e.Item != null)
                {
                    SelectedItem = null;
                }
            };

            ItemSelected += (s, e) =>
            {
                // Setting SelectedItem to null raises ItemSelected again. This check stops that
                // second event from looping.
                if (e.SelectedItem != null)
                {
                    SelectedItem = null;
                }
            };
        }
    }
}
