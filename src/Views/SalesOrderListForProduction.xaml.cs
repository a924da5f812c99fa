/*
 * Code-behind for a paged sales-order list that forwards column filter changes to the pageControl
 * pager as its FilteredRoutedEvent; both page-change handlers only copy the pager's items into a
 * list and count them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;
using System.Collections.ObjectModel;
using Prism.Events;
using BELTATRO.Core.Events;
using BELTATRO.Core.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class SalesOrderListForProduction : ScopedRegionViewBase
    {
        public SalesOrderListForProduction()
        {
            InitializeComponent();
        }

        private void pageControl_PreviewPageChange(object sender, PageChangedEventArgs args)
        {
            // The cast requires ItemsSource to be an ObservableCollection<Object>; any other
            // collection type throws InvalidCastException, and a null source makes ToList throw.
            var collection = ((ObservableCollection<Object>)pageControl.ItemsSource).ToList();
            var count = collection.Count;
        }

        void pageControl_PageChanged(object sender, PageChangedEventArgs args)
        {
            var collection = ((ObservableCollection<Object>)pageControl.ItemsSource).ToList();
            var count = collection.Count;
        }

        private void FilteredDataGridTemplateColumn_FilterChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Raising the routed event on pageControl itself, rather than on this view, lets the
            // pager react to the new filter values.
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }

        private void FilteredDataGridTemplateColumn_FilterChanged(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }


    }
}
