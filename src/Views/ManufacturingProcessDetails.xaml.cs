/*
 * Manufacturing process details control with no code-behind logic; constructing it loads the XAML
 * layout, and nothing else happens here.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Controls;
using BELTATRO.Core.Services;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ManufacturingProcessDetails.xaml
    /// </summary>
    public partial class ManufacturingProcessDetails : UserControl
    {
        public ManufacturingProcessDetails()
        {
            // Named elements from the markup become usable only after InitializeComponent has run.
            this.InitializeComponent();
        }
    }
}
