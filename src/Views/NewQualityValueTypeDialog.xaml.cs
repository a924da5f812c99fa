/*
 * Dialog control for a new quality value type, whose code-behind only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for NewQualityValueTypeDialog.xaml
    /// </summary>
    public partial class NewQualityValueTypeDialog : UserControl
    {
        public NewQualityValueTypeDialog()
        {
            // Creates the elements that the markup declares.
            this.InitializeComponent();
        }
    }
}
