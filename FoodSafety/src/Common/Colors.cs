/*
 * Gathers the app's fixed colours as static fields, created once from hex strings or white when
 * the class is first used. Some fields are named by hue and some by role; WhiteColor and
 * InvertedPrimaryTextColor hold the same white.
 */
using Xamarin.Forms;

namespace FoodSafety.Common
{
    /// <summary>
    /// The app's palette, used by the XAML through x:Static and by code.
    /// </summary>
    public static class Colors
    {
        public static readonly Color DesaturatedDarkCyan = Color.FromHex("#5F9EA0");
        public static readonly Color LightMysticGreen = Color.FromHex("#E3F0E8");
        public static readonly Color SelectedItemColor = Color.FromHex("#A9D5BC");
        public static readonly Color Purple = Color.FromHex("#6A2C8C");
        public static readonly Color NegativeActionColor = Color.FromHex("#D9534F");
        public static readonly Color PositiveActionColor = Color.FromHex("#4CAE4C");
        public static readonly Color WhiteColor = Color.White;
        public static readonly Color LochinvarColor = Color.FromHex("#2C8C84");
        public static readonly Color InvertedPrimaryTextColor = Color.White;
    }
}
