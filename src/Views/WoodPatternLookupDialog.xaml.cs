/*
 * Code-behind for a lookup popup that closes its hosting window when that window loses focus or
 * its left-button handler fires, and tells the pager to refilter when the search text changes.
 */
using System;
using BELTATRO.Core.Events;
using BELTATRO.Core.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace BELTATRO.Module.Production.Views
{
    public partial class WoodPatternLookupDialog : UserControl
    {
        /// <summary>
        /// This field is assigned only in UserControl_Loaded, so it stays null until the control
        /// has been loaded into a window.
        /// </summary>
        Window window;
        public WoodPatternLookupDialog()
        {
            InitializeComponent();
        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SystemCommands.CloseWindow(window);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not hosted in a window, in which case no
            // Deactivated handler is attached.
            window = Window.GetWindow(this);
            if (window != null)
            {
                window.Deactivated += Window_Deactivated;
            }
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            window.Hide();
            window.Close();
        }

        private void SearchText_Changed(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            pageControl.RaiseEvent(new RoutedEventArgs(PaggingControl.FilteredRoutedEvent));
        }
    }
}
