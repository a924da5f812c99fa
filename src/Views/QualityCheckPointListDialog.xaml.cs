/*
 * WPF UserControl code-behind. The constructor loads its markup, and one handler turns each event
 * it gets into a filter event on pageControl.
 */
using System.Windows.Controls;
using System.Windows;

namespace BELTATRO.Module.Production.Views
{
    public partial class QualityCheckPointListDialog : UserControl
    {
        public QualityCheckPointListDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads neither sender nor e. Each call raises a new FilteredRoutedEvent on pageControl.
        /// </summary>
        private void SearchText_Changed(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            this.pageControl.RaiseEvent(new RoutedEventArgs(BELTATRO.Core.Controls.PaggingControl.FilteredRoutedEvent));
        }
    }
}
