/*
 * Dialog control for a manufacturing process that holds no logic and only builds its XAML content
 * in the constructor.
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
    /// Interaction logic for ManufacturingProcessDialog.xaml
    /// </summary>
    public partial class ManufacturingProcessDialog : UserControl
    {
        public ManufacturingProcessDialog()
        {
            // InitializeComponent parses the compiled markup and creates the control's children.
            this.InitializeComponent();
        }
    }
    
}
