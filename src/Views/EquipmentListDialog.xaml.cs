/*
 * Dialog control for listing equipment, whose code-behind does nothing except build its element
 * tree from XAML when created.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Services;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.ViewModels;
using Prism.Events;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Unity;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for EquipmentListDialog.xaml
    /// </summary>
    public partial class EquipmentListDialog : UserControl
    {
        public EquipmentListDialog()
        {
            // Builds the XAML-defined content; before this runs, the control has no child
            // elements.
            this.InitializeComponent();
        }
    }
}
