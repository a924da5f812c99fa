/*
 * WPF UserControl code-behind whose constructor only loads its markup by calling
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionOrderImageViewDialog : UserControl
    {
        public ProductionOrderImageViewDialog()
        {
            InitializeComponent();
        }
    }
}
