/*
 * Code-behind that only builds the sales production list view from its XAML, with no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    public partial class SalesProductionList : UserControl
    {
        public SalesProductionList()
        {
            InitializeComponent();
        }
    }
}
