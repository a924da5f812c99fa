/*
 * Code-behind for the information dialog view; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace BELTATRO.Core.Views
{
    public partial class InformationDialog : UserControl
    {
        public InformationDialog()
        {
            InitializeComponent();
        }
    }
}
