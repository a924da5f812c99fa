/*
 * Code-behind that only builds the quality value details view from its XAML, with no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
namespace BELTATRO.Module.Production.Views
{
    public partial class QualityValueDetails : UserControl
    {
        public QualityValueDetails()
        {
            InitializeComponent();
        }
    }
}
