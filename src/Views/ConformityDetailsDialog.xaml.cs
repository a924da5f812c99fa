/*
 * User control for conformity details whose code-behind only loads its XAML markup.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Services;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ConformityDetailsDialog.xaml
    /// </summary>
    public partial class ConformityDetailsDialog : UserControl
    {
        public ConformityDetailsDialog()
        {
            // InitializeComponent builds the element tree from the XAML, so named elements exist
            // only after it runs.
            this.InitializeComponent();
        }
    }
}
