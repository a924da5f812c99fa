/*
 * WPF view built on ScopedRegionViewBase. The constructor loads its markup, and one handler sends
 * each event it receives on to pageControl as a filter event.
 */
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Classes;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionOrderListForProductionQI : ScopedRegionViewBase
    {
        /// <summary>
        /// Drops sender and e. Each call raises a new FilteredRoutedEvent on pageControl for
        /// whatever listens for that event.
        /// </summary>
        private void FilteredDataGridTemplateColumn_FilterChanged(object sender,System.Windows.Data.DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(BELTATRO.Core.Controls.PaggingControl.FilteredRoutedEvent));
        }
      
        public ProductionOrderListForProductionQI()
        {
            InitializeComponent();
        }
    }
}
