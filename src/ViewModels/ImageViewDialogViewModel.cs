/*
 * Prism dialog view model that shows one attached image file. OnDialogOpened stores the FileAttach
 * passed in the dialog parameters as Entity; when the view raises LoadedCommand, OnLoad builds the
 * stored file's path from that entity, reads it as a stream through the file service and exposes
 * the decoded bitmap through ViewImage. OnDialogOpened has to run before LoadedCommand, because
 * OnLoad reads Entity. Closing always goes through CloseDialog, which maps a text parameter to a
 * ButtonResult and raises RequestClose.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ImageViewDialogViewModel : SelfEnableListDetailsViewModelBase<FileAttach, IFileService>, IDialogAware
    {
        DelegateCommand<string> _closeDialogCommand;
        IDialogService _dialogService;

        Mode _mode;
        string _title;
        WindowToken _token;
        object _viewImage;

        public DelegateCommand<string> CloseDialogCommand =>
            _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<string>(CloseDialog));
        public DelegateCommand LoadedCommand { get; private set; }
        public string Message { get; set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public object ViewImage
        {
            get { return _viewImage; }
            set { SetProperty(ref _viewImage, value); }
        }
        
        public ImageViewDialogViewModel(IFileService fileService,
            ILoginUser loginUser,
            IEventAggregator ea,
            IDialogService dialogService) : base(fileService, loginUser, ea)
        {
            _dialogService = dialogService;
            LoadedCommand = new DelegateCommand(OnLoad);
            Title = (string)Application.Current.Resources["Title.ImageView"];
        }

        protected void OnLoad()
        {
            // The path is the folder, then the ID and file name joined by an underscore, then the
            // extension with nothing between; for example FilePath "docs", ID 7, name "scan" and
            // extension ".png" give "docs/7_scan.png".
            var path = $"{Entity.FilePath}/{Entity.FileAttachID}_{Entity.FileName}{Entity.Extension}";
            BitmapImage bitmap = new BitmapImage();

            // WPF only accepts StreamSource between BeginInit and EndInit; setting it outside that
            // pair throws.
            bitmap.BeginInit();
            bitmap.StreamSource = _entityService.GetFileByStream(path);
            bitmap.EndInit();

            ViewImage = bitmap;
        }

        public event Action<IDialogResult> RequestClose;

        protected virtual void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            IDialogParameters p = new DialogParameters();

            // ToLower makes the match case-insensitive; a null parameter or any other text leaves
            // the result as None.
            if (parameter?.ToLower() == "true")
                result = ButtonResult.OK;
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            RaiseRequestClose(new DialogResult(result, p));
        }

        public void OnClickImage(object sender, MouseButtonEventArgs e)
        {
            // Clicking the image closes the dialog as if OK was pressed.
            CloseDialog("true");
        }

        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        public virtual bool CanCloseDialog()
        {
            // Closing is never refused.
            return true;
        }

        public virtual void OnDialogClosed()
        {

        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            Entity = parameters.GetValue<FileAttach>("FileAttach");
        }
    }
}
