/*
 * Negates a bool in both directions, so a two-way binding stays consistent. A null or non-bool
 * value makes the cast throw.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.ValueConverters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
    }
}
