/*
 * Process attribute dialog control whose code-behind only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ProcessAttributeDialog.xaml
    /// </summary>
    public partial class ProcessAttributeDialog : UserControl
    {
        public ProcessAttributeDialog()
        {
            // InitializeComponent builds the XAML-defined element tree.
            this.InitializeComponent();
        }
    }
}
