/*
 * Shows the files attached to one production order in a Prism dialog, one image at a time, with
 * left and right arrows to step through them. The dialog service calls OnDialogOpened first to
 * store the order ID and attachment type. The view's LoadedCommand then runs OnLoad, which fetches
 * the list, selects its first entry, streams that file into ViewImage, and sets the title and
 * arrow visibility. The click handlers move _selectedIndex and redraw. Deleting re-runs OnLoad
 * from the first file.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionOrderImageViewDialogViewModel : SelfEnableListDetailsViewModelBase<ObservableCollection<FileAttach>, IFileService>, IDialogAware
    {
        #region  Command
        private DelegateCommand<string> _closeDialogCommand;
        /// <summary>
        /// Built on first access and reused after that; the string argument picks the dialog result
        /// in CloseDialog.
        /// </summary>
        public DelegateCommand<string> CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<string>(CloseDialog)); //DelegateCommand 생성

        public DelegateCommand LoadedCommand { get; private set; }
        #endregion Command

        #region  생성자,  필드 정의
        // DI
        private IDialogService _dialogService;

        //Fields
        private Mode _mode;
        private string _title;
        private WindowToken _token;
        private object _viewImage;

        // Method 파라미터 용
        private int _productionOrderID;
        private Core.Codes.Code _fileAttachType;

        private FileAttach _selectedFile;
        /// <summary>
        /// Position of SelectedFile within Entity; the arrow handlers keep it between 0 and
        /// Entity.Count - 1.
        /// </summary>
        private int _selectedIndex;
        private bool _visibilityLeft, _visibilityRight;
        #endregion 생성자, 필드 정의

        #region 속성 정의
        public string Message { get; set;}
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
         public object ViewImage
        {
            get => _viewImage;
            set => SetProperty(ref _viewImage, value);
        }

        public FileAttach SelectedFile
        {
            get => _selectedFile;
            set => SetProperty(ref _selectedFile, value);
        }
        public bool VisibilityLeft
        {
            get => _visibilityLeft;
            set => SetProperty(ref _visibilityLeft, value);
        }

        public bool VisibilityRight
        {
            get => _visibilityRight;
            set => SetProperty(ref _visibilityRight, value);
        }
        #endregion 속성 정의

        #region 생성자, 필드 정의
        public ProductionOrderImageViewDialogViewModel(IFileService fileService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService)
            : base(fileService, loginUser, ea)
        {
            _dialogService = dialogService;
            LoadedCommand = new DelegateCommand(OnLoad);

            // Overwritten in OnLoad by a title chosen from the attachment type.
            Title = (string)Application.Current.Resources["Title.ImageView"];
        }
        #endregion 생성자, 필드 정의

        #region Methods
        /// <summary>
        /// OnDialogOpened must have set _fileAttachType before this runs, because CodeName is read
        /// from it unconditionally.
        /// </summary>
        protected void OnLoad()
        {
            _selectedIndex = 0;

            if (OnGetData() == true)
            {
                ShowImage();
            }
            else
            {
                // An empty list closes the dialog with OK, and this also happens after the last
                // file is deleted through OnDeleteFile. The steps below still run.
                CloseDialog("true");
            }

            if (_fileAttachType.CodeName.Equals("Joint"))
            {
                Title = "이음매 상세보기";
            }
            else
            {
                Title = "포장사진 상세보기";
            }
   
            VisibilityLeft = false;


            // The left arrow starts hidden because display restarts at index 0. The right arrow is
            // shown only when there is a second file.
            if (Entity.Count == 1)
            {
                VisibilityRight = false;
            }
            else
            {
                VisibilityRight = true;
            }
        }

        private bool OnGetData()
        {
            // Attachments are looked up by order ID under the owner kind "ProductionOrder" and
            // filtered by the type passed in when the dialog opened.
            Entity = _entityService.GetFileAttachList(_productionOrderID, "ProductionOrder", _fileAttachType);

            if (Entity.Count == 0)
            {
                return false;
            }

            SelectedFile = Entity[_selectedIndex];
            return true;
        }
        private void ShowImage()
        {   
            // Stored files are named "<ID>_<name><extension>" with no separator before the
            // extension. For example, FilePath "files", ID 12, name "a" and extension ".jpg" give
            // "files/12_a.jpg".
            string imagePath = SelectedFile.FilePath + "/" + SelectedFile.FileAttachID.ToString() + "_"  + SelectedFile.FileName + SelectedFile.Extension;
            var bitmap = new BitmapImage();

            bitmap.BeginInit();
            bitmap.StreamSource = _entityService.GetFileByStream(imagePath);
            bitmap.EndInit();

            ViewImage = bitmap;
        }
        #endregion Methods

        #region IDialogAware 인터페이스 멤버

        public event Action<IDialogResult> RequestClose;

        protected virtual void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            IDialogParameters dialogParameters = new DialogParameters();

            // The comparison ignores case. "true" gives OK and "false" gives No. Null or any other
            // text leaves None, and an empty parameter set is always returned.
            if (parameter?.ToLower() == "true") result = ButtonResult.OK;
            else if (parameter?.ToLower() == "false") result = ButtonResult.No;

            RaiseRequestClose(new DialogResult(result, dialogParameters));
        }

        public void OnClickImage(object sender, MouseButtonEventArgs e)
        {
            CloseDialog("true");
        }

        public void OnClickLeft(object sender, RoutedEventArgs e)
        {
            // At the first image the index stays 0, so a click there only redraws the same file.
            if (_selectedIndex != 0)
            {
                _selectedIndex--;
            }

            if (_selectedIndex == 0)
            {
                VisibilityLeft = false;
            }

            VisibilityRight = true;
            SelectedFile = Entity[_selectedIndex];

            ShowImage();
        }

        public void OnClickRight(object sender, RoutedEventArgs e)
        {
            // With 3 files and index 1, the index moves to 2. Since 2 + 1 equals the count, the
            // right arrow is hidden. At the last index the index stays put.
            if (_selectedIndex + 1 != Entity.Count)
            {
                _selectedIndex++;
            }

            if (_selectedIndex + 1 == Entity.Count)
            {
                VisibilityRight = false;
            }

            VisibilityLeft = true;
            SelectedFile = Entity[_selectedIndex];

            ShowImage();
        }

        public void OnDeleteFile()
        {
            _entityService.DeleteFileAttach(SelectedFile);
            // Reloads the list and resets to the first file, so the view reflects the deletion.
            OnLoad();
        }

        /// <summary>Opens the photo shown in ImageViewDialog, which reads it under "FileAttach".</summary>
        public void OnViewFile()
        {
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("FileAttach", SelectedFile);
            // The callback ignores the child dialog's result.
            _dialogService.ShowDialog("ImageViewDialog", parameters, r => { });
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
            // Both values must be supplied by the caller under these keys. OnGetData and OnLoad
            // read them.
            _productionOrderID = parameters.GetValue<int>("ProductionOrderID");
            _fileAttachType = parameters.GetValue<Core.Codes.Code>("FileAttachType");
        }
        #endregion IDialogAware 인터페이스 멤버
    }
}
