/*
 * Code-behind that only builds the worker list dialog from its XAML, with no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    public partial class WorkerListDialog : UserControl
    {
        public WorkerListDialog()
        {
            InitializeComponent();


        }
    }
}
