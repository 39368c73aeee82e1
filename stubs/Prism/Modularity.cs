// Stand-in for Prism 6 (Prism.Modularity): the module contract.
namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
