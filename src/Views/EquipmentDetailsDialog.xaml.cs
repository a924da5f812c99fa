/*
 * Equipment details dialog control with no logic of its own; the constructor only builds its XAML
 * content.
 */
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for EquipmentDetailsDialog.xaml
    /// </summary>
    public partial class EquipmentDetailsDialog : UserControl
    {
        public EquipmentDetailsDialog()
        {
            // Named elements from the markup can be used only after this call.
            this.InitializeComponent();
        }
    }
}
