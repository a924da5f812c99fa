/*
 * Runs a paged wood-pattern lookup dialog and closes it with OK or Cancel, or with the pattern the
 * user picks. Records come from the service by the current search text, page number and page size.
 * The page control drives paging through GetRecordsBy, which stores the requested page and size in
 * the shared fields before reloading. The X and Y values read when the dialog opens are kept as
 * bindable properties.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class WoodPatternLookupDialogViewModel : LookupDialogViewModelBase<WoodPattern, IWoodPatternService>, BELTATRO.Core.Interfaces.IPageControlContract
    {
        public WoodPatternLookupDialogViewModel(IWoodPatternService woodPatternService)
            : base(woodPatternService)
        {
            Title = (string)Application.Current.Resources["Title.WoodPattern"];
            this._pageNumber = 1;
            // The starting page size is two rows, and GetRecordsBy overwrites it whenever the page
            // control asks for a page.
            this._pageRowCount = 2;
        }

        private double _x, _y;
        public double X
        {
            get { return _x; }
            set { SetProperty(ref _x, value); }
        }

        public double Y
        {
            get { return _y; }
            set { SetProperty(ref _y, value); }
        }

        protected sealed override void OnLoad()
        {
            // Data is fetched only when the list is empty, so a list that is already filled is
            // kept as it is.
            if (_entityList.Count == 0)
            {
                GetEntitiesBySearchText();
            }
        }

        protected sealed override void GetEntitiesBySearchText()
        {
            // The service fills the total and filtered row counts through the ref arguments, and
            // only the total is shown, for example "(37)".
            EntityList = new ObservableCollection<WoodPattern>(_service.GetWoodPatternsBySearchText(_searchText,
                                                              _pageNumber, _pageRowCount, ref _numberOfTotalRows, ref _numberOfFilteredRows));
            NumberOfRows = "(" + this._numberOfTotalRows.ToString() + ")";
        }

        protected sealed override void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;

            // The comparison ignores case, and a null or any other value leaves the result as
            // None.
            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
            }
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            // Closing by button returns no selection; only OnSelectionChanged sends a pattern
            // back.
            IDialogParameters parameters = new DialogParameters();

            RaiseRequestClose(new DialogResult(result, parameters));
        }

        public sealed override void OnDialogOpened(IDialogParameters parameters)
        {
            this.X = parameters.GetValue<double>("X");
            this.Y = parameters.GetValue<double>("Y");
        }

        #region PageControl
        public System.Collections.Generic.ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {
            // The page fields are set before reloading because GetEntitiesBySearchText reads them;
            // page 3 with 20 rows asks the service for exactly that slice.
            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;
            GetEntitiesBySearchText();
            return this.EntityList.ToList<object>();
        }


        uint BELTATRO.Core.Interfaces.IPageControlContract.GetTotalCount()
        {
            return base.GetTotalCount();
        }
        #endregion
        protected sealed override void OnSelectionChanged(object parameter)
        {
            ButtonResult result = ButtonResult.None;


            // A null selection still closes the dialog, but with None, and the key is added with a
            // null value.
            if (parameter != null)
            {
                result = ButtonResult.OK;
            }

            IDialogParameters parameters = new DialogParameters();

            parameters.Add("SelectedWoodPattern", parameter);
            RaiseRequestClose(new DialogResult(result, parameters));
        }
    }
}
