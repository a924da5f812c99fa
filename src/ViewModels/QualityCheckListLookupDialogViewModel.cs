/*
 * Backs a lookup dialog that pages through quality check lists, lets the user pick one and hands
 * it back to the opener. OnDialogOpened stores the message and a "Filters" list. OnLoad and
 * GetRecordsBy both fetch a page through GetEntitiesBySearchText, then mark every row whose ID
 * appears in the filters with ListAction.Undefined. Picking a row closes the dialog with OK and a
 * freshly fetched copy of that list, while CloseDialog closes with no selection.
 */
using BELTATRO.Core;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class QualityCheckListLookupDialogViewModel : LookupDialogViewModelBase<QualityCheckList, IQualityCheckListService>, IPageControlContract
    {
        public QualityCheckListLookupDialogViewModel(IQualityCheckListService qualityCheckListService)
            : base(qualityCheckListService)
        {
            Title = (string)Application.Current.Resources["Title.QualityCheckList"];

            // Paging starts at page 1 with 2 rows per page until the page control calls
            // GetRecordsBy with its own values.
            _pageNumber = 1;//first page
            _pageRowCount = 2;
        }

        protected sealed override void OnLoad()
        {
            // Rows are fetched only while the list is still empty, so an already loaded page is
            // kept; the marking below runs either way.
            if (_entityList.Count == 0)
            {
                GetEntitiesBySearchText();
            }

            foreach (var q in _entityList)
            {
                if (_filterList != null && _filterList.Any(f => f.QualityCheckListID == q.QualityCheckListID))
                    q.Action = ListAction.Undefined;
            }
        }


        protected sealed override void OnSelectionChanged(object parameter)
        {
            ButtonResult res = ButtonResult.None;

            if (parameter != null)
            {
                res = ButtonResult.OK;
            }

            // The row from the page is not returned as is: the service is asked for the record by
            // its ID. A null parameter yields None and a null "SelectedQualityCheckList".
            var qualityCheckList = parameter != null
                                   ? _service.GetQualityCheckListByID(((QualityCheckList)parameter).QualityCheckListID)
                                   : null;

            DialogParameters parameters = new();
            parameters.Add("SelectedQualityCheckList", qualityCheckList);

            RaiseRequestClose(new DialogResult(res, parameters));
        }
        protected sealed override void GetEntitiesBySearchText()
        {
            EntityList = new ObservableCollection<QualityCheckList>((_service.GetQualityCheckListsByPageAndSearchText(_pageNumber, _pageRowCount, _searchText,
                                                ref _numberOfTotalRows, ref _numberOfFilteredRows)));

            // The label shows the total row count, not the filtered one, e.g. 42 total rows give
            // "(42)".
            NumberOfRows = "(" + _numberOfTotalRows.ToString() + ")";
        }

        protected sealed override void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;

            // The match ignores case through ToLower; null or any other text leaves None, and no
            // selection is returned.
            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
            }
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            RaiseRequestClose(new DialogResult(result, new DialogParameters()));
        }
        public sealed override void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("message");
            _filterList = parameters.GetValue<List<QualityCheckList>>("Filters");
        }

        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {

            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;

            GetEntitiesBySearchText();

            // The new page's rows are marked against the filters as OnLoad marks the first page.
            foreach (var q in _entityList)
                if (_filterList != null && _filterList.Any(f => f.QualityCheckListID == q.QualityCheckListID))
                    q.Action = ListAction.Undefined;

            return EntityList.Cast<object>().ToList();
        }

        uint IPageControlContract.GetTotalCount() => GetTotalCount();
    }
}
