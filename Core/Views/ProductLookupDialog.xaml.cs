using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BELTATRO.Core.Controls;
using BELTATRO.Core.ViewModels;

namespace BELTATRO.Core.Views
{
    public partial class ProductLookupDialog : UserControl
    {
        public ProductLookupDialog()
        {
            InitializeComponent();
        }

        /// <summary>Opens the window at the caller's X and Y.</summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ProductLookupDialogViewModel viewModel = (ProductLookupDialogViewModel)DataContext;
            Window window = Window.GetWindow(this);
            window.Left = viewModel.X;
            window.Top = viewModel.Y;
        }

        /// <summary>A new search text reloads the pager from page 1.</summary>
        private void SearchText_Changed(object sender, DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }
    }
}
