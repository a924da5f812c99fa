using System.Windows.Controls;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Root of the module's top-level screens (the list views that host a details region).
    /// Their view models use the application's region manager, so a screen is meant to be open once.
    /// </summary>
    public class ScopedRegionViewBase : UserControl
    {
    }
}
