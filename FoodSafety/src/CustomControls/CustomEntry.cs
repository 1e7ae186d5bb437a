/*
 * Extends the Forms Entry with two bindable properties. A change to KeyboardButtonType is copied
 * into the Entry's own ReturnType, so a binding can choose the keyboard's key. NextControlToFocus
 * is the control that gets focus when the user completes the entry.
 */
using Xamarin.Forms;

namespace FoodSafety.CustomControls
{
    /// <summary>
    /// Entry whose keyboard shows a Next or Done key; on completion it moves the focus to
    /// NextControlToFocus when one is set.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty KeyboardButtonTypeProperty = BindableProperty.Create(
            nameof(KeyboardButtonType), typeof(ReturnType), typeof(CustomEntry), ReturnType.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomEntry)bindable).ReturnType = (ReturnType)newValue);

        public static readonly BindableProperty NextControlToFocusProperty = BindableProperty.Create(
            nameof(NextControlToFocus), typeof(VisualElement), typeof(CustomEntry));

        public CustomEntry()
        {
            // With no next control set, completing the entry does nothing more than a plain Entry
            // does.
            Completed += (sender, args) => NextControlToFocus?.Focus();
        }

        public ReturnType KeyboardButtonType
        {
            get => (ReturnType)GetValue(KeyboardButtonTypeProperty);
            set => SetValue(KeyboardButtonTypeProperty, value);
        }

        public VisualElement NextControlToFocus
        {
            get => (VisualElement)GetValue(NextControlToFocusProperty);
            set => SetValue(NextControlToFocusProperty, value);
        }
    }
}
