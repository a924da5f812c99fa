using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Distribution.Models;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace BELTATRO.Shell
{
    /// <summary>
    /// The main window: a menu entry per top-level screen of the module, each navigating the main region,
    /// and the product dialogs that a product screen of the program opens, for a product picked first.
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly string[] Screens =
        {
            "WorkerList", "EquipmentList", "ManufacturingProcessList", "ProcessAttributeList",
            "QualityValueList", "QualityCheckPointList", "QualityCheckListList",
            "SalesOrderListForProduction", "ProductionOrderList", "ProductionOrderResultList",
            "ProductionOrderListForProductionQI", "ProductionOrderListForInProductionQI", "ProductionOrderResultByFileRead",
            "ProductionQualityResult", "ConformityList", "ConformityRecord"
        };

        private static readonly string[] ProductDialogs = { "ProductManufacturingProcessDialog", "ProductQualityCheckListDialog" };

        public MainWindow(IRegionManager regionManager, IDialogService dialogService)
        {
            InitializeComponent();
            // The screen left behind may confirm the navigation, which reads its "Command".
            foreach (string screen in Screens)
                AddMenuItem(screen, () => regionManager.RequestNavigate("MainRegion", screen, new NavigationParameters { { "Command", "Show" } }));
            foreach (string dialog in ProductDialogs)
                AddMenuItem(dialog, () => dialogService.ShowDialog("ProductLookupDialog", new DialogParameters(), r =>
                {
                    if (r.Result == ButtonResult.OK)
                        dialogService.ShowDialog(dialog, new DialogParameters { { "Product", r.Parameters.GetValue<Product>("SelectedProduct") } }, d => { });
                }));
        }

        private void AddMenuItem(string header, System.Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            menu.Items.Add(item);
        }
    }
}
