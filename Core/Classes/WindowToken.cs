using System.Windows;

namespace BELTATRO.Core.Classes
{
    /// <summary>Handle of a window opened by ShowManaged, handed back to Activate; its Window is null once closed.</summary>
    public class WindowToken
    {
        internal Window Window;
    }
}
