/*
 * Starts the WPF application and hands control to the Prism Unity bootstrapper, which builds the
 * container, creates the main window and shows it.
 */
using System.Windows;

namespace DP_BeckhoffTwincat3_Runner
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();
        }
    }
}
