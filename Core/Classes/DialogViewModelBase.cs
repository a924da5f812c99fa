using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Common root of the dialog bases: the service, Title and Message, the Loaded and
    /// CloseDialog commands and the IDialogAware members.
    /// </summary>
    public abstract class DialogViewModelBase<TService> : BindableBase, IDialogAware
    {
        protected TService _service;
        private string _title;
        private string _message;

        protected DialogViewModelBase(TService service)
        {
            _service = service;
            LoadedCommand = new DelegateCommand(OnLoad);
            CloseDialogCommand = new DelegateCommand<string>(CloseDialog);
        }

        public event Action<IDialogResult> RequestClose;

        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand<string> CloseDialogCommand { get; private set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        /// <summary>Runs on the view's Loaded, after OnDialogOpened.</summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>"true" gives OK and "false" Cancel (in any case), anything else None.</summary>
        protected virtual void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            if (parameter?.ToLower() == "true")
                result = ButtonResult.OK;
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;
            RaiseRequestClose(new DialogResult(result));
        }

        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
