/*
 * Code-behind for a view deriving from ScopedRegionViewBase; its constructor only builds the
 * XAML-declared content, and no other logic is defined here.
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
    public partial class QualityValueList : ScopedRegionViewBase
    {
        public QualityValueList()
        {
            InitializeComponent();
        }
    }
}
