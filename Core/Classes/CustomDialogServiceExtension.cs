using System;
using System.Collections.Generic;
using System.Windows;
using Prism.Services.Dialogs;

namespace BELTATRO.Core.Classes
{
    /// <summary>Result handed to a ShowManaged callback.</summary>
    public class ManagedDialogResult
    {
        public ManagedDialogResult(ButtonResult result, DialogParameters parameters)
        {
            Result = result;
            Parameters = parameters;
        }

        public ButtonResult Result { get; private set; }
        public DialogParameters Parameters { get; private set; }
    }

    /// <summary>
    /// Modeless dialogs: at most one window per dialog name. ShowManaged opens it (or, when that
    /// dialog is already open, leaves it as it is) and returns its token; Activate brings it to
    /// the front. The callback runs when the window closes.
    /// </summary>
    public static class CustomDialogServiceExtension
    {
        private static readonly Dictionary<string, WindowToken> _tokens = new Dictionary<string, WindowToken>();
        private static readonly Dictionary<WindowToken, Window> _windows = new Dictionary<WindowToken, Window>();

        public static WindowToken ShowManaged(this IDialogService dialogService, string name, IDialogParameters parameters,
                                              Action<ManagedDialogResult> callback, string windowName)
        {
            WindowToken token;
            if (_tokens.TryGetValue(name, out token))
                return token;

            token = new WindowToken();
            Window window = ((DialogService)dialogService).CreateDialogWindow(name, parameters, r =>
            {
                _tokens.Remove(name);
                _windows.Remove(token);
                callback?.Invoke(new ManagedDialogResult(r.Result, r.Parameters as DialogParameters ?? new DialogParameters()));
            }, windowName);
            _tokens[name] = token;
            _windows[token] = window;
            window.Show();
            return token;
        }

        public static void Activate(this IDialogService dialogService, WindowToken token)
        {
            Window window;
            if (token != null && _windows.TryGetValue(token, out window))
            {
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
            }
        }
    }
}
