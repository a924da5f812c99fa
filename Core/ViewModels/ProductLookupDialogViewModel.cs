/*
 * Backs a paged product lookup dialog. OnDialogOpened takes the window position, search text and
 * product type filter from the caller. The view's pager then calls GetRecordsBy for each page, and
 * picking a row closes the dialog. GetRecordsBy stores the requested page and size in the
 * base-class fields before GetEntitiesBySearchText reads them, so the query uses the pager's
 * latest page.
 */
using System.Collections.Generic;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using Prism.Services.Dialogs;

namespace BELTATRO.Core.ViewModels
{
    /// <summary>
    /// Paged product search (the view's pager calls GetRecordsBy). Reads "X", "Y", "SearchText" and
    /// "ProductType2Code"; a chosen row returns "SelectedProduct" with OK.
    /// </summary>
    public class ProductLookupDialogViewModel : LookupDialogViewModelBase<Product, IProductService>, IPageControlContract
    {
        /// <summary>
        /// Set once when the dialog opens and passed unchanged to every product query.
        /// </summary>
        private string _productType2Code;

        public ProductLookupDialogViewModel(IProductService productService)
            : base(productService)
        {
            Title = "Products";
            // Defaults used until the pager asks for a page: page 1 of 20 rows.
            _pageNumber = 1;
            _pageRowCount = 20;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            X = parameters.GetValue<double>("X");
            Y = parameters.GetValue<double>("Y");
            // A null search text becomes empty, so the first query is not given a null.
            SearchText = parameters.GetValue<string>("SearchText") ?? "";
            _productType2Code = parameters.GetValue<string>("ProductType2Code");
        }

        protected override void GetEntitiesBySearchText()
        {
            EntityList = _service.GetEntitiesBySearchText(_pageNumber, _pageRowCount, _searchText, _productType2Code, ref _numberOfTotalRows, ref _numberOfFilteredRows);
            // Shows the filtered count in parentheses; for example, 37 matches give "(37)".
            NumberOfRows = "(" + _numberOfFilteredRows + ")";
        }

        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {
            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;
            GetEntitiesBySearchText();
            return _entityList.ToList<object>();
        }

        protected override void OnSelectionChanged(object parameter)
        {
            // A cleared selection arrives as null and leaves the dialog open.
            if (parameter == null)
                return;
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("SelectedProduct", parameter);
            RaiseRequestClose(new DialogResult(ButtonResult.OK, parameters));
        }
    }
}
