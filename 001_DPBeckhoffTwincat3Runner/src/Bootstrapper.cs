/*
 * Sets up the Prism Unity container and the shell: the TwinCAT and SQLite services are registered
 * as singletons, and MainWindow is resolved so its view model, and that view model's services, are
 * injected by the container.
 */
using DbService;
using Microsoft.Practices.Unity;
using ObjectLibrary;
using Prism.Modularity;
using Prism.Unity;
using System.Windows;
using TwincatService;

namespace DP_BeckhoffTwincat3_Runner
{
    public class Bootstrapper : UnityBootstrapper
    {
        protected override DependencyObject CreateShell()
        {
            return Container.Resolve<MainWindow>();
        }

        protected override void InitializeShell()
        {
            Application.Current.MainWindow.Show();
        }

        protected override void ConfigureModuleCatalog()
        {
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            // The final true makes the registration a singleton, so every resolve shares one
            // TwinCAT service and one SQLite service.
            RegisterTypeIfMissing(typeof(ITCService),typeof(TCService), true);
            RegisterTypeIfMissing(typeof(ISqliteService), typeof(SqliteService), true);
        }
    }
}
