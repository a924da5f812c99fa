/*
 * View for the manufacturing process list, based on ScopedRegionViewBase, which only loads its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;
using BELTATRO.Module.Production.ViewModels;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ManufacturingProcessList.xaml
    /// </summary>
    public partial class ManufacturingProcessList : ScopedRegionViewBase
    {
        public ManufacturingProcessList()
        {
            // Loads the XAML so that declared elements exist after construction.
            this.InitializeComponent();
        }
    }
}
