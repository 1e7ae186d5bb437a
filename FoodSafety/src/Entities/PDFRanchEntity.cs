/*
 * A selectable ranch row for a PDF report list; its background color and button text are derived
 * from IsSelected.
 */
using FoodSafety.Common;
using Xamarin.Forms;

namespace FoodSafety.Entities
{
    /// <summary>
    /// PDF ranch.
    /// </summary>
    public class PDFRanchEntity : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// This value is derived from IsSelected on each read, and the IsSelected setter raises
        /// this property's name so the row recolors.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return IsSelected ? Colors.SelectedItemColor : Colors.LightMysticGreen;
            }
        }
        public string SelectButtonText
        {
            get
            {
                return IsSelected ? "-" : "+";
            }
        }
        public string Name { get; set; }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // Both derived properties are notified after the flag is stored, so a bound row
                // switches its "+"/"-" text and its color together.
                OnPropertyChanged(nameof(IsSelected));
                OnPropertyChanged(nameof(SelectButtonText));
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        // Data
        private bool _isSelected;
    }
}
