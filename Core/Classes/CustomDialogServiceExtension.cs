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

        public static WindowToken ShowManaged(this IDialogService dialogService, string name, IDialogParameters parameters,
                                              Action<ManagedDialogResult> callback, string windowName)
        {
            WindowToken token;
            if (_tokens.TryGetValue(name, out token))
                return token;

            token = new WindowToken();
            token.Window = ((DialogService)dialogService).CreateDialogWindow(name, parameters, r =>
            {
                _tokens.Remove(name);
                token.Window = null;
                callback?.Invoke(new ManagedDialogResult(r.Result, r.Parameters as DialogParameters ?? new DialogParameters()));
            }, windowName);
            _tokens[name] = token;
            token.Window.Show();
            return token;
        }

        public static void Activate(this IDialogService dialogService, WindowToken token)
        {
            Window window = token?.Window;
            if (window != null)
            {
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
            }
        }
    }
}
