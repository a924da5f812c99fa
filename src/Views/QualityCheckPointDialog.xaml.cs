/*
 * WPF UserControl code-behind; the constructor only loads markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace BELTATRO.Module.Production.Views
{
    public partial class QualityCheckPointDialog : UserControl
    {
        public QualityCheckPointDialog()
        {
            InitializeComponent();
        }
    }
}
