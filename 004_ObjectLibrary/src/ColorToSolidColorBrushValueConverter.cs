/*
 * Binding converter that turns a Color or SolidColorBrush into a SolidColorBrush, and turns a
 * brush back into its Color.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ObjectLibrary
{
    public class ColorToSolidColorBrushValueConverter : IValueConverter
    {
        /// <summary>
        /// Null passes through as null, an existing SolidColorBrush is returned as is, and any
        /// other type throws an error naming that type.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (value is System.Windows.Media.Color)
            {
                var color = (System.Windows.Media.Color)value;
                return new SolidColorBrush(color);
            }
            else if (value is SolidColorBrush)
                return (SolidColorBrush)value;

            var type = value.GetType();
            throw new InvalidOperationException("Unsupported type [" + type.Name + "]");
        }

        /// <summary>
        /// Returns null for anything that is not a SolidColorBrush, including other kinds of brush.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush;

            if ((brush = value as SolidColorBrush) != null)
            {
                return brush.Color;
            }
            else
            {
                return null;
            }

        }
    }
}
