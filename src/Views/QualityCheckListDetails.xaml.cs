/*
 * WPF UserControl code-behind; its constructor only loads markup via InitializeComponent.
 */
using System.Windows.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class QualityCheckListDetails : UserControl
    {
        public QualityCheckListDetails()
        {
            InitializeComponent();
        }
    }
}
