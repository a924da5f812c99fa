/*
 * Equipment list view derived from ScopedRegionViewBase; beyond loading its markup, a button click
 * empties the equipment status combo box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;
using BELTATRO.Module.Production.ViewModels;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for EquipmentList.xaml
    /// </summary>
    public partial class EquipmentList : ScopedRegionViewBase
    {
        public EquipmentList()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clearing SelectedItem leaves CboEquipmentStatus with no selected entry, whatever was
        /// picked before.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.CboEquipmentStatus.SelectedItem = null;
        }
    }
}
