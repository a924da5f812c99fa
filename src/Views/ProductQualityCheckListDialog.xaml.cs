/*
 * WPF UserControl code-behind; its constructor just loads the markup by calling
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductQualityCheckListDialog : UserControl
    {
        public ProductQualityCheckListDialog()
        {
            InitializeComponent();
        }
    }
}
