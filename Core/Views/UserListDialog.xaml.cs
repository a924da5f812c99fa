/*
 * Code-behind for the user list dialog view; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace BELTATRO.Core.Views
{
    public partial class UserListDialog : UserControl
    {
        public UserListDialog()
        {
            InitializeComponent();
        }
    }
}
