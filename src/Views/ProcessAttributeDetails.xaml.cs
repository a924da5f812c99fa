/*
 * Process attribute details control with no logic of its own; its constructor builds the content
 * from XAML.
 */
using BELTATRO.Module.Production.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ProcessAttributeDetails.xaml
    /// </summary>
    public partial class ProcessAttributeDetails : UserControl
    {
        public ProcessAttributeDetails()
        {
            // Named elements exist only after InitializeComponent runs.
            this.InitializeComponent();
        }
    }
}
