using DbService;
using Microsoft.Practices.Unity;
using ObjectLibrary;
using Prism.Events;
using Prism.Unity;
using System;
using System.Windows;
using TwincatService;

namespace EditorHost
{
    /// <summary>
    /// Does the editor program's part for the designer modules: registers the shared services,
    /// initializes ModuleProperty and ModuleWorkSpace, shows the shell and opens one workspace.
    /// </summary>
    public class EditorBootstrapper : UnityBootstrapper
    {
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            new EditorBootstrapper().Run();
            application.Run();
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            RegisterTypeIfMissing(typeof(IApplicationCommands), typeof(ApplicationCommands), true);
            RegisterTypeIfMissing(typeof(ITCService), typeof(TCService), true);
            RegisterTypeIfMissing(typeof(ISqliteService), typeof(SqliteService), true);
        }

        protected override DependencyObject CreateShell()
        {
            return Container.Resolve<Shell>();
        }

        protected override void InitializeShell()
        {
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
            Container.Resolve<ModuleProperty.ModuleProperty>().Initialize();
            Container.Resolve<ModuleWorkSpace.ModuleWorkSpace>().Initialize();

            WorkSpace main = new WorkSpace { ScreenName = "Main", Width = 800, Height = 600 };
            main.AddChildren(new PlcLabel { LeftShift = 40, TopShift = 40 });
            main.AddChildren(new PlcButton { LeftShift = 40, TopShift = 100 });
            main.AddChildren(new Tank { LeftShift = 240, TopShift = 40 });
            main.AddChildren(new Valve2 { LeftShift = 420, TopShift = 60 });
            Container.Resolve<IEventAggregator>().GetEvent<TabEvent>().Publish(new Tab(main));
        }
    }
}
