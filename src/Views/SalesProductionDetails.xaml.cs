/*
 * Code-behind for a scoped region view that only builds its sales production details content from
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;

namespace BELTATRO.Module.Production.Views
{
    public partial class SalesProductionDetails : ScopedRegionViewBase
    {
        public SalesProductionDetails()
        {
            InitializeComponent();
        }
    }
}
