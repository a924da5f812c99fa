/*
 * Code-behind for a worker list view deriving from ScopedRegionViewBase; it only builds its
 * content from XAML.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Ink;
using System.Windows.Media.Animation;
using BELTATRO.Core.Classes;
using Prism.Events;
using BELTATRO.Core.Events;


namespace BELTATRO.Module.Production.Views
{
    public partial class WorkerList : ScopedRegionViewBase
    {
        public WorkerList()
        {
            InitializeComponent();
        }
    }
}
