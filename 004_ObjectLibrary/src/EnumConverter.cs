/*
 * Binding converter between a value and an enum whose Type is passed as the parameter, done by
 * parsing the value's string form.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ObjectLibrary
{
    public class EnumConverter : IValueConverter
    {
        /// <summary>
        /// Returns null when the parameter is not a Type; for example, "Center" with
        /// typeof(HorizontalAlignment) yields HorizontalAlignment.Center.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
        CultureInfo culture)
        {
            Enum returnEnum = null;
            if (parameter is System.Type)
            {
                returnEnum = (Enum)Enum.Parse((Type)parameter, value.ToString());
            }
            return returnEnum;
        }
        /// <summary>
        /// Returns the enum as an int, or 0 when the parameter is not a Type.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
        object parameter, CultureInfo culture)
        {

            int returnEnum = 0;
            if (parameter is System.Type)
            {
                returnEnum = (int)Enum.Parse((Type)parameter, value.ToString());
            }
            return returnEnum;

        }

    }
}
