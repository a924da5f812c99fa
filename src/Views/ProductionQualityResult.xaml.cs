/*
 * WPF view built on ScopedRegionViewBase. Its constructor does nothing beyond loading the markup
 * with InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Classes;

namespace BELTATRO.Module.Production.Views
{
    public partial class ProductionQualityResult : ScopedRegionViewBase
    {
        public ProductionQualityResult()
        {
            InitializeComponent();
        }
    }
}
