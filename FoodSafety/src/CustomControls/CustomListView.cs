using FoodSafety.ViewModels.Interfaces;
using Xamarin.Forms;

namespace FoodSafety.CustomControls
{
    /// <summary>
    /// Plain ListView subclass; the report page uses it with header and footer bound to the page
    /// view model.
    /// </summary>
    public partial class CustomListView : ListView
    {
    }
}
