using System;
using System.Globalization;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.ValueConverters
{
    /// <summary>
    /// From an item's Id: the key may be typed only for a new item, one with no Id yet.
    /// </summary>
    public class SecretToEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => string.IsNullOrEmpty(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
