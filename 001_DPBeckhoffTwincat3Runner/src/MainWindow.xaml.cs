/*
 * Hosts the runtime view. When the window loads it shows a loading window while the view model
 * reads the project, puts the project layout or a fallback message into the All panel, starts
 * device communication, and then shows itself maximized.
 */
using Microsoft.Win32;
using ObjectLibrary;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DP_BeckhoffTwincat3_Runner
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(ViewModelMainWindow viewModelMainWindow)
        {
            // The window stays hidden until Window_Loaded has built its content and called Show.
            Hide();
            InitializeComponent();
            DataContext = viewModelMainWindow;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Maximized;
            LoadingWindow loadingWindow = new LoadingWindow();
            loadingWindow.Show();
            ((ViewModelMainWindow)DataContext).Load();
            // DesignSpace is null when no startup project is configured or when loading the
            // project threw, so a plain label takes the layout's place.
            if (((ViewModelMainWindow)DataContext).DesignSpace != null)
                All.Children.Add(((ViewModelMainWindow)DataContext).DesignSpace);
            else
            {
                var Message = new Label() { Content = "There is not set default project.", FontSize = 20 };
                All.Children.Add(Message);

            }
            ((ViewModelMainWindow)DataContext).Run();
            loadingWindow.Close();
            Show();

        }
    }
}
