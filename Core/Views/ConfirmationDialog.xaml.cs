/*
 * Code-behind for the confirmation dialog view; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace BELTATRO.Core.Views
{
    public partial class ConfirmationDialog : UserControl
    {
        public ConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
