/*
 * View for the conformity list, derived from ScopedRegionViewBase, whose code-behind only loads
 * its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;
using BELTATRO.Module.Production.ViewModels;
using BELTATRO.Core.Controls;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ConformityList.xaml
    /// </summary>
    public partial class ConformityList : ScopedRegionViewBase
    {
        public ConformityList()
        {
            // Loads the XAML before anything else, so elements declared there become available.
            this.InitializeComponent();
        }        
    }
}
