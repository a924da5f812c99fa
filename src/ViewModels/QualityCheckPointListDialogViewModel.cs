/*
 * Backs a lookup dialog that pages through quality check points and returns every row the user
 * ticked on the current page. OnDialogOpened stores the message and a "Filters" list. OnLoad and
 * GetRecordsBy fetch a page through GetEntitiesBySearchText and mark rows already in the filters
 * with ListAction.Undefined. On OK, CloseDialog collects the selection and sends it back under
 * "SelectedQualityCheckPoints".
 */
using BELTATRO.Core;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class QualityCheckPointListDialogViewModel : LookupDialogViewModelBase<QualityCheckPoint, IQualityCheckPointService>, IPageControlContract
    {
        public QualityCheckPointListDialogViewModel(IQualityCheckPointService qualityCheckPointService)
            : base(qualityCheckPointService) 
        {
            Title = (string)Application.Current.Resources["Title.QualityCheckPoint"];

            // Starts at page 1 with 2 rows until the page control asks for another page through
            // GetRecordsBy.
            _pageNumber = 1;
            _pageRowCount = 2;
        }

        protected sealed override void OnLoad()
        {
            // Fetches only on the first load; the marking below runs every time.
            if (_entityList.Count == 0)
            {
                GetEntitiesBySearchText();
            }

            foreach (var q in _entityList)
            {
                if (_filterList != null && _filterList.Any(f => f.QualityCheckPointID == q.QualityCheckPointID))
                    q.Action = ListAction.Undefined;
            }
        }

        protected sealed override void GetEntitiesBySearchText()
        {
            EntityList = new ObservableCollection<QualityCheckPoint>((_service.GetQualityCheckPointsBySearchText(_pageNumber, _pageRowCount, _searchText,
                                                ref _numberOfTotalRows, ref _numberOfFilteredRows)));

            // Shows the total row count in parentheses, while the pager's count comes from the
            // inherited GetTotalCount.
            NumberOfRows = "(" + _numberOfTotalRows.ToString() + ")";

        }

        protected sealed override void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            List<QualityCheckPoint> selectedQualityCheckPoints = null;
            DialogParameters parameters;

            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;

                // Only the rows on the page now shown are searched, because each page fetch
                // replaces EntityList with new objects. Rows ticked on other pages are not
                // included.
                selectedQualityCheckPoints = EntityList.Where(q => q.IsSelected).ToList();

                // The flags are cleared on the same objects that are returned, so the opener
                // receives them with IsSelected false.
                selectedQualityCheckPoints.ForEach(s => s.IsSelected = false);
            }
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            parameters = new DialogParameters();
            // On Cancel, or for any other text, the value is null rather than an empty list.
            parameters.Add("SelectedQualityCheckPoints", selectedQualityCheckPoints);

            RaiseRequestClose(new DialogResult(result, parameters));
        }

        public sealed override void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("message");
            _filterList = parameters.GetValue<List<QualityCheckPoint>>("Filters");
        }

        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {

            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;

            GetEntitiesBySearchText();

            // The new page's rows are marked against the filters as OnLoad marks the first page.
            foreach (var q in _entityList)
                if (_filterList != null && _filterList.Any(f => f.QualityCheckPointID == q.QualityCheckPointID))
                    q.Action = ListAction.Undefined;

            return EntityList.Cast<object>().ToList();
        }

        uint IPageControlContract.GetTotalCount() => GetTotalCount();
    }
}
