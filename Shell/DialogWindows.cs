using System.Windows;

namespace BELTATRO.Shell
{
    /// <summary>The window the module names "CustomDialogWindow" for its dialogs.</summary>
    public class CustomDialogWindow : Window
    {
        public CustomDialogWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }

    /// <summary>The window the module names "InformDialogWindow" for its messages.</summary>
    public class InformDialogWindow : Window
    {
        public InformDialogWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
        }
    }
}
