using Prism.Modularity;
using Prism.Regions;

namespace ModuleWorkSpace
{
    public class ModuleWorkSpace : IModule
    {
        /// <summary>
        /// The region manager comes from the container when the host loads the module.
        /// </summary>
        public ModuleWorkSpace(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        /// <summary>
        /// Shows ViewWorkSpace, and with it the tab area's view model, in the "ViewWorkSpace" region.
        /// </summary>
        public void Initialize()
        {
            regionManager.RegisterViewWithRegion("ViewWorkSpace", typeof(ViewWorkSpace));
        }

        private IRegionManager regionManager = null;
    }
}
