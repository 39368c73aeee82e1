using System;
using System.Windows;
using System.Windows.Data;

namespace ModuleProperty
{
    /// <summary>
    /// Maps null to Hidden rather than Collapsed, so the panel keeps its layout space while nothing
    /// is selected.
    /// </summary>
    public class ObjectToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If value is not null, return Visible; otherwise, return Hidden.
            if (value == null) 
                return Visibility.Hidden;
            else
                return Visibility.Visible;
        }

        /// <summary>
        /// Throws if a binding ever writes back; bindings using it must stay one way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // one way binding, so no need to use this.
            throw new NotImplementedException();
        }
    }
}
