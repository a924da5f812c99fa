/*
 * WPF view built on ScopedRegionViewBase. Its constructor only loads the view's markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Classes;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionOrderResultByFileRead : ScopedRegionViewBase
    {
        public ProductionOrderResultByFileRead()
        {
            InitializeComponent();
        }
    }
}
