/*
 * View for the process attribute list, derived from ScopedRegionViewBase, which does nothing
 * beyond loading its XAML.
 */
using BELTATRO.Core.Classes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ProcessAttributeList.xaml
    /// </summary>
    public partial class ProcessAttributeList : ScopedRegionViewBase
    {
        public ProcessAttributeList()
        {
            // Loads the markup so its elements exist after construction.
            this.InitializeComponent();
        }
    }
}
