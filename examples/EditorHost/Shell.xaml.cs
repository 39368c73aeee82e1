using DbService;
using ObjectLibrary;
using Prism.Events;
using System.Windows;

namespace EditorHost
{
    /// <summary>
    /// The editor's window: a menu over the application commands, the project's user and alarm
    /// windows, and the two module regions.
    /// </summary>
    public partial class Shell : Window
    {
        private readonly IEventAggregator ea;
        private readonly ISqliteService sqliteService;

        public string ProjectPath { get; set; }

        public Shell(IApplicationCommands applicationCommands, IEventAggregator ea, ISqliteService sqliteService)
        {
            InitializeComponent();
            DataContext = applicationCommands;
            this.ea = ea;
            this.sqliteService = sqliteService;
        }

        private void Users_Click(object sender, RoutedEventArgs e)
        {
            new UserWindow(ProjectPath) { Owner = this }.ShowDialog();
        }

        /// <summary>Tables added or removed there reach the property panel's alarm list.</summary>
        private void Alarms_Click(object sender, RoutedEventArgs e)
        {
            new AlarmsWindow(ProjectPath) { Owner = this }.ShowDialog();
            ea.GetEvent<StringEvent>().Publish(sqliteService.GetAlarmTable(ProjectPath));
        }
    }
}
