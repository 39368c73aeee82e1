// Stand-in for the Xceed WPF Toolkit PropertyGrid: a plain grid of one row per browsable property of
// SelectedObject, its name and an editor bound both ways: the EditingTemplate of an editor definition
// that names the property, a plain list for [Editor(typeof(CollectionEditor), ...)], else a text box.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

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

        public List<EditorTemplateDefinition> EditorDefinitions { get; } = new List<EditorTemplateDefinition>();

        private void Fill()
        {
            Grid rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            if (SelectedObject != null)
            {
                // Rows follow the order reflection gives, with no categories, sorting, search box
                // or description pane, whereas the Xceed grid groups properties by category and
                // shows a description pane by default.
                foreach (PropertyInfo property in SelectedObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    BrowsableAttribute browsable = property.GetCustomAttribute<BrowsableAttribute>();
                    if (!property.CanRead || property.GetIndexParameters().Length > 0 || (browsable != null && !browsable.Browsable))
                        continue;
                    TextBlock name = new TextBlock { Text = property.Name, Margin = new Thickness(2) };
                    FrameworkElement value = Editor(property);
                    value.Margin = new Thickness(2);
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

        private FrameworkElement Editor(PropertyInfo property)
        {
            bool writable = property.SetMethod != null && property.SetMethod.IsPublic;
            Binding binding = new Binding(property.Name) { Source = SelectedObject, Mode = writable ? BindingMode.TwoWay : BindingMode.OneWay };
            // Only property names are matched here; the Xceed grid also accepts types in
            // TargetProperties and applies the template to every property of such a type.
            EditorTemplateDefinition definition = EditorDefinitions.FirstOrDefault(d => d.TargetProperties.Contains(property.Name));
            if (definition != null)
            {
                PropertyItem item = new PropertyItem();
                BindingOperations.SetBinding(item, PropertyItem.ValueProperty, binding);
                return new ContentPresenter { Content = item, ContentTemplate = definition.EditingTemplate };
            }
            if (property.GetCustomAttribute<EditorAttribute>()?.EditorTypeName == typeof(CollectionEditor).AssemblyQualifiedName)
                return new DataGrid { ItemsSource = property.GetValue(SelectedObject) as IList, CanUserAddRows = true, CanUserDeleteRows = true, MaxHeight = 200 };
            TextBox text = new TextBox { IsReadOnly = !writable };
            text.SetBinding(TextBox.TextProperty, binding);
            return text;
        }
    }

    /// <summary>Gives the EditingTemplate of the properties it names.</summary>
    public class EditorTemplateDefinition
    {
        public List<object> TargetProperties { get; } = new List<object>();
        public DataTemplate EditingTemplate { get; set; }
    }

    /// <summary>The data context of an EditingTemplate: Value is bound both ways to the property.</summary>
    public class PropertyItem : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(PropertyItem));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
