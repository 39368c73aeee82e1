/*
 * Property view whose injected view model becomes the DataContext that its XAML bindings read
 * from.
 */
using System.Windows.Controls;

namespace ModuleProperty
{
    /// <summary>
    /// ViewProperty.xaml 的交互逻辑
    /// </summary>
    public partial class ViewProperty : UserControl
    {
        public ViewProperty(ViewModelProperty viewModelProperty)
        {
            InitializeComponent();
            this.DataContext = viewModelProperty;
        }
    }
}
