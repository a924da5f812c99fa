/*
 * WPF view built on ScopedRegionViewBase. The constructor loads its markup, and one handler passes
 * each event it receives to pageControl as a filter event.
 */
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Classes;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionOrderResultList : ScopedRegionViewBase
    {
        /// <summary>
        /// Ignores sender and e and raises a new FilteredRoutedEvent on pageControl on every call.
        /// </summary>
        private void FilteredDataGridTemplateColumn_FilterChanged(object sender,System.Windows.Data.DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(BELTATRO.Core.Controls.PaggingControl.FilteredRoutedEvent));
        }
      
        public ProductionOrderResultList()
        {
            InitializeComponent();
        }
    }
}
