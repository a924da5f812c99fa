/*
 * Dialog control whose search box drives a paging control named pageControl: when a binding
 * transfers the search text, the handler raises PaggingControl.FilteredRoutedEvent on the pager.
 */
using BELTATRO.Core.Controls;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ProdInventTransDialog.xaml
    /// </summary>
    public partial class ProdInventTransDialog : UserControl
    {
        public ProdInventTransDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// DataTransferEventArgs means this runs on a binding SourceUpdated or TargetUpdated event,
        /// so the event is raised after each transfer of the search value.
        /// </summary>
        private void SearchText_Changed(object sender, DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }
    }

    
}
