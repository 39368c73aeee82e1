/*
 * Prism module that, once initialized, attaches ViewProperty to the region named "ViewProperty"
 * through the injected region manager.
 */
using Microsoft.Practices.Unity;
using Prism.Modularity;
using Prism.Regions;

namespace ModuleProperty
{
    public class ModuleProperty : IModule
    {
        public ModuleProperty(IRegionManager regionManager, IUnityContainer container)
        {
            this.regionManager = regionManager;
            this.container = container;
        }

        /// <summary>
        /// Prism builds ViewProperty when that region appears, taking its constructor arguments
        /// from the container.
        /// </summary>
        public void Initialize()
        {
            // Register Region and View
            regionManager.RegisterViewWithRegion("ViewProperty", typeof(ViewProperty));
        }

        private IRegionManager regionManager = null;
        private IUnityContainer container = null;
    }
}
