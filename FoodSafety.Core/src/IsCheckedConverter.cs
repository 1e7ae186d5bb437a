/*
 * Inverts a boolean in both directions. A bound view shows true where the view model holds false,
 * and a toggle writes the negation back.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace FoodSafety.Core
{
    public class IsCheckedConverter : MvxValueConverter<Boolean, Boolean>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
