using System.Windows.Controls;

namespace BELTATRO.Core.Views
{
    public partial class CustomerLookupDialog : UserControl
    {
        public CustomerLookupDialog()
        {
            InitializeComponent();
        }
    }
}
