/*
 * User control for equipment details that holds no logic and only loads its markup when
 * constructed.
 */
using BELTATRO.Core.Controls;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for EquipmentDetails.xaml
    /// </summary>
    public partial class EquipmentDetails : UserControl
    {
        public EquipmentDetails()
        {
            // InitializeComponent loads the XAML and connects its named elements to this class.
            this.InitializeComponent();
        }
    }
}
