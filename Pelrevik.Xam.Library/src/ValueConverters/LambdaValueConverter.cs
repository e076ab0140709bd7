/*
 * Wraps a typed function as a one-way value converter. OneWay casts the bound value to TIn and
 * passes it to the function. ConvertBack always throws NotSupportedException, so a two-way binding
 * cannot write back through it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.ValueConverters
{
    /// <summary>
    /// A value converter made from a function.
    /// </summary>
    public class LambdaValueConverter : IValueConverter
    {
        readonly Func<object, object> _convert;

        /// <summary>
        /// The constructor is private, so OneWay is the only way to create one.
        /// </summary>
        LambdaValueConverter(Func<object, object> convert)
        {
            _convert = convert;
        }

        public static LambdaValueConverter OneWay<TIn, TOut>(Func<TIn, TOut> convert) => new LambdaValueConverter(value => convert((TIn)value));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => _convert(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
