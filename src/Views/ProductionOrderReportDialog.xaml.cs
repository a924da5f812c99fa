/*
 * WPF UserControl code-behind; its constructor only loads the markup via InitializeComponent.
 */
using System.Windows.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionOrderReportDialog : UserControl
    {
        public ProductionOrderReportDialog()
        {
            InitializeComponent();
        }
    }
}
