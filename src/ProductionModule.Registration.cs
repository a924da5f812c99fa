/*
 * Fills the container the shell passes in with the module's navigation views, its dialogs and its
 * service implementations; nothing is resolved here. Prism keys each navigation view and dialog by
 * its class name, and the shell's menu strings and the dialog-service calls look up those keys.
 * For example, the shell's ProductManufacturingProcessDialog entry finds the registration below.
 * Services are registered transient, so each resolve builds a new service, while any code list a
 * service takes is the shell's singleton.
 */
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Module.Production.Services;
using BELTATRO.Module.Production.Views;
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
            // Top-level screens (the Shell's menu navigates its main region to them) and details panes.
            containerRegistry.RegisterForNavigation<ConformityList>();
            containerRegistry.RegisterForNavigation<ConformityRecord>();
            containerRegistry.RegisterForNavigation<EquipmentList>();
            containerRegistry.RegisterForNavigation<ManufacturingProcessList>();
            containerRegistry.RegisterForNavigation<ProcessAttributeList>();
            containerRegistry.RegisterForNavigation<ProductionOrderList>();
            containerRegistry.RegisterForNavigation<ProductionOrderListForInProductionQI>();
            containerRegistry.RegisterForNavigation<ProductionOrderListForProductionQI>();
            containerRegistry.RegisterForNavigation<ProductionOrderResultByFileRead>();
            containerRegistry.RegisterForNavigation<ProductionOrderResultList>();
            containerRegistry.RegisterForNavigation<ProductionQualityResult>();
            containerRegistry.RegisterForNavigation<QualityCheckListList>();
            containerRegistry.RegisterForNavigation<QualityCheckPointList>();
            containerRegistry.RegisterForNavigation<QualityValueList>();
            containerRegistry.RegisterForNavigation<SalesOrderListForProduction>();
            // SalesProductionDetails, SalesProductionList and the Details views are not in the
            // shell's menu list, so nothing in that menu opens them; a navigation request must
            // name them.
            containerRegistry.RegisterForNavigation<SalesProductionDetails>();
            containerRegistry.RegisterForNavigation<WorkerList>();
            containerRegistry.RegisterForNavigation<EquipmentDetails>();
            containerRegistry.RegisterForNavigation<ManufacturingProcessDetails>();
            containerRegistry.RegisterForNavigation<ProcessAttributeDetails>();
            containerRegistry.RegisterForNavigation<QualityCheckListDetails>();
            containerRegistry.RegisterForNavigation<QualityValueDetails>();
            containerRegistry.RegisterForNavigation<SalesProductionList>();
            containerRegistry.RegisterForNavigation<WorkerDetails>();

            // The dialog-service key is the class name, so renaming a dialog class breaks every
            // ShowDialog call that names it.
            containerRegistry.RegisterDialog<ConformityDetailsDialog>();
            containerRegistry.RegisterDialog<EquipmentDetailsDialog>();
            containerRegistry.RegisterDialog<EquipmentListDialog>();
            containerRegistry.RegisterDialog<ImageViewDialog>();
            containerRegistry.RegisterDialog<ManufacturingProcessDialog>();
            containerRegistry.RegisterDialog<NewQualityValueTypeDialog>();
            containerRegistry.RegisterDialog<ProcessAttributeDialog>();
            containerRegistry.RegisterDialog<ProdInventTransDialog>();
            // The shell opens these two after a product is picked in ProductLookupDialog, passing
            // the product as the "Product" parameter.
            containerRegistry.RegisterDialog<ProductManufacturingProcessDialog>();
            containerRegistry.RegisterDialog<ProductQualityCheckListDialog>();
            containerRegistry.RegisterDialog<ProductionBOMDialog>();
            containerRegistry.RegisterDialog<ProductionNonConformityDialog>();
            containerRegistry.RegisterDialog<ProductionOrderDialog>();
            containerRegistry.RegisterDialog<ProductionOrderImageViewDialog>();
            containerRegistry.RegisterDialog<ProductionOrderReportDialog>();
            containerRegistry.RegisterDialog<ProductionQualityCheckResultDialog>();
            containerRegistry.RegisterDialog<QualityCheckListLookupDialog>();
            containerRegistry.RegisterDialog<QualityCheckPointDialog>();
            containerRegistry.RegisterDialog<QualityCheckPointListDialog>();
            containerRegistry.RegisterDialog<SalesProductionDialog>();
            containerRegistry.RegisterDialog<WoodPatternLookupDialog>();
            containerRegistry.RegisterDialog<WorkerListDialog>();

            // Register is transient: each resolve creates a new service, so a service instance is
            // not shared between the screens that resolve it.
            containerRegistry.Register<IConformityService, ConformityService>();
            containerRegistry.Register<IEquipmentService, EquipmentService>();
            containerRegistry.Register<IManufacturingProcessService, ManufacturingProcessService>();
            containerRegistry.Register<IProductManufacturingProcessService, ProductManufacturingProcessService>();
            containerRegistry.Register<IProductQualityCheckListService, ProductQualityCheckListService>();
            // ProductionOrderService takes IProductionOrderDAL and the ProductionOrderStatusCodes
            // singleton; both must be resolvable from the container when a screen first asks for
            // the service.
            containerRegistry.Register<IProductionOrderService, ProductionOrderService>();
            containerRegistry.Register<IProductionOrderResultService, ProductionOrderResultService>();
            containerRegistry.Register<IProductionQualityCheckResultService, ProductionQualityCheckResultService>();
            // QualityCheckListService takes the QualityResultTypeCodes and QualityValueTypes
            // lists. It maps points and values through static methods of QualityCheckPointService
            // and QualityValueService, not through their registered instances.
            containerRegistry.Register<IQualityCheckListService, QualityCheckListService>();
            containerRegistry.Register<IQualityCheckPointService, QualityCheckPointService>();
            containerRegistry.Register<IQualityValueService, QualityValueService>();
            containerRegistry.Register<ISalesLineProcessAttributeService, SalesLineProcessAttributeService>();
            containerRegistry.Register<ISalesProductionService, SalesProductionService>();
            containerRegistry.Register<IWorkerService, WorkerService>();
        }
    }
}
