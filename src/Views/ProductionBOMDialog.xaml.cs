/*
 * Dialog control that behaves like a popup inside whatever window hosts it. Once loaded, it finds
 * that window and hides and closes it when the window loses activation, so clicking elsewhere
 * dismisses it; a left mouse button press also closes it. The window is held in a field, which is
 * null until Loaded runs. Search text changes are passed to the paging control as a filtered
 * routed event.
 */
using BELTATRO.Core.Controls;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ProductionBOMDialog.xaml
    /// </summary>
    public partial class ProductionBOMDialog : UserControl
    {
        /// <summary>
        /// Window that hosts this control; set on Loaded and left null when the control has no
        /// hosting Window.
        /// </summary>
        Window window;
        public ProductionBOMDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the hosting window captured on Loaded; before Loaded has run, the field is still
        /// null.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SystemCommands.CloseWindow(window);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A Window is attached only once the control is in a loaded tree, so this lookup
            // happens here and not in the constructor.
            this.window = Window.GetWindow(this);
            if (this.window != null)
            {
                // Losing activation dismisses the dialog, for example when the user clicks another
                // window.
                this.window.Deactivated += WindowOnDeactivated;
                // A closing window is deactivated too; it must not be hidden or closed again then.
                this.window.Closing += (s, a) => { if (!a.Cancel) this.window.Deactivated -= WindowOnDeactivated; };
            }
        }

        private void WindowOnDeactivated(object sender, EventArgs eventArgs)
        {
            // Hiding first keeps the window out of sight even if a Closing handler cancels the
            // Close that follows.
            this.window.Hide();
            this.window.Close();
        }

        /// <summary>
        /// Runs after a binding transfers the search text and makes the pager apply the new filter.
        /// </summary>
        private void SearchText_Changed(object sender, DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }
    }
}
