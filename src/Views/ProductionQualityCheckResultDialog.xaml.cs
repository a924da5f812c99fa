/*
 * WPF UserControl code-behind whose constructor only loads its markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionQualityCheckResultDialog : UserControl
    {
        public ProductionQualityCheckResultDialog()
        {
            InitializeComponent();
        }
    }
}
