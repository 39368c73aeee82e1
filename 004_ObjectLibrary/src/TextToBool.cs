/*
 * One-way binding converter: a string with characters gives true, and a null or empty string gives
 * false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ObjectLibrary
{
    public class TextToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string fails the cast and throws InvalidCastException.
            if (String.IsNullOrEmpty((string)value)) return false;
            else return true;
        }
        /// <summary>
        /// Throws NotSupportedException, so this converter cannot serve two-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        { throw new NotSupportedException(); }

    }
}
