/*
 * WPF user control whose constructor builds its XAML-defined content, then binds it to the given
 * view model by making that the DataContext.
 */
using System.Windows.Controls;

namespace ModuleWorkSpace
{
    /// <summary>
    /// ViewWorkSpace.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ViewWorkSpace : UserControl
    {
        private ViewModelWorkSpace viewModelWorkSpace;

        public ViewWorkSpace(ViewModelWorkSpace viewModelWorkSpace)
        {
            InitializeComponent();
            DataContext = viewModelWorkSpace;
            this.viewModelWorkSpace = viewModelWorkSpace;
        }
    }
}
