/*
 * Implements Prism's IDialogAware for a message dialog. OnDialogOpened copies the Message
 * parameter into the bound property, and CloseDialogCommand turns a button's string into a
 * ButtonResult and raises RequestClose with it.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace BELTATRO.Core.ViewModels
{
    /// <summary>
    /// Shows the "Message" parameter; the buttons pass the name of their ButtonResult
    /// ("OK", "Yes", "No") to CloseDialogCommand.
    /// </summary>
    public class InformationDialogViewModel : BindableBase, IDialogAware
    {
        private string _message;

        public InformationDialogViewModel()
        {
            Title = "Information";
            // Enum.Parse here is case-sensitive and throws on a name that is not a ButtonResult
            // member, such as "Ok". With no RequestClose handler, the command does nothing.
            CloseDialogCommand = new DelegateCommand<string>(r =>
                RequestClose?.Invoke(new DialogResult((ButtonResult)Enum.Parse(typeof(ButtonResult), r))));
        }

        public event Action<IDialogResult> RequestClose;

        public DelegateCommand<string> CloseDialogCommand { get; private set; }

        public string Title { get; protected set; }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        /// <summary>
        /// Always true, so the dialog never refuses to close.
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("Message");
        }
    }
}
