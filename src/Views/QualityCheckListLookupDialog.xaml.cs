/*
 * WPF UserControl code-behind. The constructor loads its markup, and one handler turns each event
 * it receives into a filter event on pageControl.
 */
using System.Windows.Controls;
using System.Windows;

namespace BELTATRO.Module.Production.Views
{
    public partial class QualityCheckListLookupDialog : UserControl
    {
        public QualityCheckListLookupDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does not read sender or e. Every call raises a fresh FilteredRoutedEvent on pageControl.
        /// </summary>
        private void SearchText_Changed(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            this.pageControl.RaiseEvent(new RoutedEventArgs(BELTATRO.Core.Controls.PaggingControl.FilteredRoutedEvent));         
        }
    }
}
