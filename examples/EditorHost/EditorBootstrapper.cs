/*
 * Starts the editor: Main creates the WPF Application first so that Application.Current exists.
 * Run then configures the container, builds the shell and fills it, and application.Run starts the
 * message loop. InitializeShell starts the two modules by hand, then opens or creates the project.
 * It publishes a sample workspace, one device, the page list and the alarm tables over the event
 * aggregator.
 */
using DbService;
using Microsoft.Practices.Unity;
using ObjectLibrary;
using Prism.Events;
using Prism.Unity;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using TwincatService;

namespace EditorHost
{
    /// <summary>
    /// Does the editor program's part for the designer modules: registers the shared services,
    /// initializes ModuleProperty and ModuleWorkSpace, shows the shell, creates or opens the project
    /// folder, opens one workspace and publishes the devices, pages and alarm tables to the panel.
    /// </summary>
    public class EditorBootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// A fixed project folder under the user's temp folder, such as &lt;temp&gt;\HMI\Project1.
        /// </summary>
        private readonly string projectPath = Path.Combine(Path.GetTempPath(), "HMI", "Project1");

        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            new EditorBootstrapper().Run();
            application.Run();
        }

        protected override void ConfigureContainer()
        {
            // The base call registers the event aggregator and region manager; every registration
            // here is a singleton, so the shell and both modules share one instance of each
            // service.
            base.ConfigureContainer();
            RegisterTypeIfMissing(typeof(IApplicationCommands), typeof(ApplicationCommands), true);
            RegisterTypeIfMissing(typeof(ITCService), typeof(TCService), true);
            RegisterTypeIfMissing(typeof(ISqliteService), typeof(SqliteService), true);
        }

        protected override DependencyObject CreateShell()
        {
            Shell shell = Container.Resolve<Shell>();
            shell.ProjectPath = projectPath;
            return shell;
        }

        protected override void InitializeShell()
        {
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
            // The bootstrapper loads no module catalog, so both modules are resolved and
            // initialized here.
            Container.Resolve<ModuleProperty.ModuleProperty>().Initialize();
            Container.Resolve<ModuleWorkSpace.ModuleWorkSpace>().Initialize();

            ISqliteService sqliteService = Container.Resolve<ISqliteService>();
            if (Directory.Exists(projectPath))
                sqliteService.OpenProject(projectPath);
            else
                sqliteService.CreateProject(projectPath);

            WorkSpace main = new WorkSpace { ScreenName = "Main", Width = 800, Height = 600 };
            main.AddChildren(new PlcLabel { LeftShift = 40, TopShift = 40 });
            main.AddChildren(new PlcButton { LeftShift = 40, TopShift = 100 });
            main.AddChildren(new Tank { LeftShift = 240, TopShift = 40 });
            main.AddChildren(new Valve2 { LeftShift = 420, TopShift = 60 });
            IEventAggregator ea = Container.Resolve<IEventAggregator>();
            // Publish reaches only handlers already subscribed, so these calls must come after the
            // module initialization above.
            ea.GetEvent<TabEvent>().Publish(new Tab(main));
            ea.GetEvent<DevicesEvent>().Publish(new Devices { device = new Device { Name = "PLC1", AmsNetId = "5.20.30.40.1.1" }, action = ObjectLibrary.Action.Add });
            ea.GetEvent<Pages>().Publish(new ObservableCollection<string> { main.ScreenName });
            // Shell publishes the alarm tables again each time its alarm window closes.
            ea.GetEvent<StringEvent>().Publish(sqliteService.GetAlarmTable(projectPath));
        }
    }
}
