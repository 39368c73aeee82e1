// Stand-in for the Xceed WPF Toolkit PropertyGrid: a plain grid of one row per browsable property of
// SelectedObject, its name and an editable value bound both ways.
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            "SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Fill()));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        private void Fill()
        {
            Grid rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            if (SelectedObject != null)
            {
                foreach (PropertyInfo property in SelectedObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    BrowsableAttribute browsable = property.GetCustomAttribute<BrowsableAttribute>();
                    if (!property.CanRead || property.GetIndexParameters().Length > 0 || (browsable != null && !browsable.Browsable))
                        continue;
                    bool writable = property.SetMethod != null && property.SetMethod.IsPublic;
                    TextBlock name = new TextBlock { Text = property.Name, Margin = new Thickness(2) };
                    TextBox value = new TextBox { IsReadOnly = !writable, Margin = new Thickness(2) };
                    value.SetBinding(TextBox.TextProperty, new Binding(property.Name) { Source = SelectedObject, Mode = writable ? BindingMode.TwoWay : BindingMode.OneWay });
                    rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Grid.SetRow(name, rows.RowDefinitions.Count - 1);
                    Grid.SetRow(value, rows.RowDefinitions.Count - 1);
                    Grid.SetColumn(value, 1);
                    rows.Children.Add(name);
                    rows.Children.Add(value);
                }
            }
            Content = new ScrollViewer { Content = rows };
        }
    }
}
