/*
 * A dialog view model that receives a ProductionOrder through the dialog parameters and, on the
 * print command, exports its report as a TIFF image. The path is chosen in a save dialog. Title
 * and ISource are bindable properties raised through SetProperty.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Models;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using FastReport;
using FastReport.Export;
using FastReport.Export.Image;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionOrderReportDialogViewModel : DetailDialogViewModelBase<ProductionOrder, IProductionOrderService>
    {
        // 보고서출력
        private MemoryStream xpsStream;
        /// <summary>
        /// The same Report instance is exported on every print for the lifetime of this view model.
        /// </summary>
        private Report report = new Report();

        #region 속성

        private string _iSource;
        private string _title;
        #endregion

        #region Properties

        // 출력버튼
        public DelegateCommand<object> PrintCommand { get; private set; }

        // Title
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public string ISource
        {
            get { return _iSource; }
            set { SetProperty(ref _iSource, value); }
        }
        #endregion

        #region 생성자

        /// <summary>
        /// The service goes to the base class, and the print command is bound to OnPrint.
        /// </summary>
        public ProductionOrderReportDialogViewModel(IProductionOrderService productionOrderService) : base(productionOrderService)
        {
            // 출력 버튼
            PrintCommand = new DelegateCommand<object>(OnPrint); 
        }
        #endregion

        #region 메서드/함수
        public override bool CanCloseDialog()
        {
            return true;
        }

        public override void OnDialogClosed()
        {
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // The opener must pass the order under exactly the key "ProductionOrder".
            Entity = parameters.GetValue<ProductionOrder>("ProductionOrder");
        }

        protected override void CloseDialog(string parameter)
        {
            // The dialog always closes with ButtonResult.None and empty parameters, whatever the
            // parameter is.
            ButtonResult result = ButtonResult.None;
            IDialogParameters parameters = new DialogParameters();

            RaiseRequestClose(new DialogResult(result, parameters));
        }

        public override void RaiseRequestClose(IDialogResult dialogResult)
        {
            base.RaiseRequestClose(dialogResult);
        }
        #endregion

        #region 이벤트

        // 출력버튼
        private void OnPrint(object parameter)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                var saveFileDialog = new SaveFileDialog();

                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = "파일 저장 위치 지정";
                saveFileDialog.DefaultExt = "tif";
                // The text before the bar is shown to the user, and the patterns after it filter
                // the listed files.
                saveFileDialog.Filter = "Images Files(*.tif; *.tiff)| *.tif; *.tiff";

                // ShowDialog returns a nullable bool, and only true (the user confirmed a path)
                // leads to an export. Cancelling writes nothing.
                if (saveFileDialog.ShowDialog() == true)
                {
                    ImageExport export = new ImageExport();
                    export.ImageFormat = ImageExportFormat.Tiff;
                    // With false, every report page goes into the single file the user named
                    // instead of one file per page.
                    export.SeparateFiles = false;

                    report.Export(export, saveFileDialog.FileName.ToString());
                }

                saveFileDialog = null;
            }
        }
        #endregion

    }
}
