/*
 * Code-behind that only builds the worker details view from its XAML; the constructor holds the
 * only code and defines no other behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;
using Prism.Events;
using BELTATRO.Core.Events;
using System.Diagnostics.CodeAnalysis;

namespace BELTATRO.Module.Production.Views
{
    public partial class WorkerDetails : UserControl
    {
        public WorkerDetails()
        {
            InitializeComponent();
        }
    }
}
