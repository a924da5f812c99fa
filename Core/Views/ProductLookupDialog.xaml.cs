using System.Windows.Controls;

namespace BELTATRO.Core.Views
{
    public partial class ProductLookupDialog : UserControl
    {
        public ProductLookupDialog()
        {
            InitializeComponent();
        }
    }
}
