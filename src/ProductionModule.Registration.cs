using Prism.Ioc;

namespace BELTATRO.Module.Production
{
    public partial class ProductionModule
    {
        /// <summary>
        /// Registers the module's navigation views, dialogs and services.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
