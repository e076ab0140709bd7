/*
 * Colours a code by its expiry state: true shows AppTheme.ErrorTextColor, while false, null or any
 * non-bool shows TopBarColor. Converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.ValueConverters
{
    public class AboutToExpireToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool aboutToExpire && aboutToExpire ? AppTheme.ErrorTextColor : AppTheme.TopBarColor;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
