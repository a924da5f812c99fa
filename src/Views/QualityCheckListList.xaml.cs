/*
 * WPF view built on ScopedRegionViewBase. Its constructor does nothing but load the markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using BELTATRO.Core.Classes;

namespace BELTATRO.Module.Production.Views
{
    public partial class QualityCheckListList : ScopedRegionViewBase
    {
        public QualityCheckListList()
        {
            InitializeComponent();
        }
    }
}
