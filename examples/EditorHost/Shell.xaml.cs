using ObjectLibrary;
using System.Windows;

namespace EditorHost
{
    /// <summary>
    /// The editor's window: a menu over the application commands and the two module regions.
    /// </summary>
    public partial class Shell : Window
    {
        public Shell(IApplicationCommands applicationCommands)
        {
            InitializeComponent();
            DataContext = applicationCommands;
        }
    }
}
