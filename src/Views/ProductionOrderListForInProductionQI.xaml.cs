/*
 * WPF view built on ScopedRegionViewBase. The constructor loads its markup, and a single handler
 * turns each event it gets into a FilteredRoutedEvent on pageControl.
 */
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Classes;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionOrderListForInProductionQI : ScopedRegionViewBase
    {
        /// <summary>
        /// Uses neither sender nor e. Each call raises a fresh FilteredRoutedEvent from pageControl
        /// so that its listeners react.
        /// </summary>
        private void FilteredDataGridTemplateColumn_FilterChanged(object sender,System.Windows.Data.DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(BELTATRO.Core.Controls.PaggingControl.FilteredRoutedEvent));
        }
      
        public ProductionOrderListForInProductionQI()
        {
            InitializeComponent();
        }
    }
}
