/*
 * Code-behind for the customer lookup view. Once loaded, it moves the hosting window to the X and
 * Y its view model got from the caller.
 */
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.ViewModels;

namespace BELTATRO.Core.Views
{
    public partial class CustomerLookupDialog : UserControl
    {
        public CustomerLookupDialog()
        {
            InitializeComponent();
        }

        /// <summary>Opens the window at the caller's X and Y.</summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must be a CustomerLookupDialogViewModel, or this cast throws.
            CustomerLookupDialogViewModel viewModel = (CustomerLookupDialogViewModel)DataContext;
            Window window = Window.GetWindow(this);
            window.Left = viewModel.X;
            window.Top = viewModel.Y;
        }
    }
}
