// Stand-in for Prism (not served here): shows a registered dialog view in a window whose DataContext is its IDialogAware view model.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Ioc;

namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);

        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName);
    }

    public class DialogService : IDialogService
    {
        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            ShowDialog(name, parameters, callback, null);
        }

        // Modal: the callback has run when this returns.
        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName)
        {
            CreateDialogWindow(name, parameters, callback, windowName).ShowDialog();
        }

        // Builds the window of dialog `name` (in the window type registered as `windowName`, else a plain Window),
        // calls OnDialogOpened and wires closing, but does not show it: the caller calls Show() or ShowDialog().
        // The callback runs when the window has closed (result None when closed without RequestClose).
        public Window CreateDialogWindow(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName)
        {
            IContainerProvider container = ContainerLocator.Container;
            FrameworkElement view = (FrameworkElement)container.Resolve(typeof(object), name);
            IDialogAware viewModel = (IDialogAware)view.DataContext;
            Window window = windowName == null
                ? new Window { SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner }
                : (Window)container.Resolve(typeof(Window), windowName);
            window.Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);

            IDialogResult result = null;
            Action<IDialogResult> requestClose = r =>
            {
                result = r;
                window.Close();
            };
            viewModel.RequestClose += requestClose;
            window.Closing += (s, e) => e.Cancel = !viewModel.CanCloseDialog();
            window.Closed += (s, e) =>
            {
                viewModel.RequestClose -= requestClose;
                viewModel.OnDialogClosed();
                window.DataContext = null;
                window.Content = null;
                callback?.Invoke(result ?? new DialogResult());
            };

            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            window.DataContext = viewModel;
            window.SetBinding(Window.TitleProperty, new Binding("Title"));
            window.Content = view;
            return window;
        }
    }
}
