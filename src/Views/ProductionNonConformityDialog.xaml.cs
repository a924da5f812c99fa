/*
 * WPF UserControl code-behind whose only work is loading its markup via InitializeComponent.
 */
using System.Windows.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionNonConformityDialog : UserControl
    { 
        public ProductionNonConformityDialog()
        {
            InitializeComponent();
        } 
    }
}
