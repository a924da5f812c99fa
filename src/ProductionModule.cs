/*
 * Prism module class for Production; its initialization callback does nothing.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace BELTATRO.Module.Production
{
    public partial class ProductionModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
