using System.Windows;

namespace ObjectLibrary
{
    /// <summary>
    /// Logika interakcji dla klasy LoadingWindow.xaml
    /// </summary>
    public partial class LoadingWindow : Window
    {
        /// <summary>
        /// InitializeComponent loads the window from XAML. The window's grid has no content.
        /// </summary>
        public LoadingWindow()
        {
            InitializeComponent();
        }
    }
}
