using Xamarin.Forms;

namespace FoodSafety.CustomControls
{
    /// <summary>
    /// Picker the platform renderers style; it adds nothing to Picker itself.
    /// </summary>
    public class CustomPicker : Picker
    {
    }
}
