/*
 * Code-behind for the conformity record view, derived from ScopedRegionViewBase, which links its
 * filterable data grid columns to a paging control named pageControl. Both filter-change handlers
 * do the same thing: they raise PaggingControl.FilteredRoutedEvent on the pager, so a filter
 * change reported either as a dependency property change or as a binding data transfer reaches the
 * pager the same way. The page-change handlers read the pager's current items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Controls;
using BELTATRO.DAL.Service;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using BELTATRO.Core.Services;
using BELTATRO.Module.Production.ViewModels;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ConformityRecord.xaml
    /// </summary>
    public partial class ConformityRecord : ScopedRegionViewBase
    {
        public ConformityRecord()
        {
            this.InitializeComponent();
        }

        private void pageControl_PreviewPageChange(object sender, PageChangedEventArgs args)
        {
            // ItemsSource must be an ObservableCollection<object>; any other type makes the cast
            // throw, and a null source makes ToList throw.
            List<object> items = ((ObservableCollection<object>)(pageControl.ItemsSource)).ToList();

            int count = items.Count;
        }

        private void pageControl_PageChanged(object sender, PageChangedEventArgs args)
        {
            List<object> items = ((ObservableCollection<object>)(pageControl.ItemsSource)).ToList();

            int count = items.Count;
        }

        /// <summary>
        /// Fires on a dependency property change from a filtered column and passes it to the pager
        /// as a filtered routed event.
        /// </summary>
        private void FilteredDataGridTemplateColumn_FilterChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }

        /// <summary>
        /// Overload for binding data transfer events (SourceUpdated or TargetUpdated); it raises
        /// the same event as the property-change overload.
        /// </summary>
        private void FilteredDataGridTemplateColumn_FilterChanged(object sender, DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

    }
}
