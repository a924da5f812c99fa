/*
 * A paged product lookup dialog that builds a list of bill-of-materials consumption lines.
 * Products are fetched from the product service one page at a time. Ticked products are appended
 * as consumption lines and recorded in the filter list received under "Filters" when the dialog
 * opens. Each such product is marked Delete, and that mark is reapplied by ProductID on every
 * reload. Deleting lines reverses both steps, and Confirm hands the lines back to the caller under
 * "SelectedProductionBOMList".
 */
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using System.Linq;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionBOMDialogViewModel : LookupDialogViewModelBase<Product, IProductService>, IPageControlContract
    {
        private UOMCodes _uomCodes;
        private ProductionBOMTypeCodes _productionBOMTypeCodes;
        private ObservableCollection<ProductionBOMConsumption> _bomConsumptionList;
        #region Open GUI - Commands
        public DelegateCommand AddCommand { get; private set; }     
        public DelegateCommand DeleteCommand { get; private set; }  
        public DelegateCommand ConfirmCommand { get; private set; } 
        public DelegateCommand CancelCommand { get; private set; }
        #endregion Open GUI - Commands
        public UOMCodes UOMCodeList
        {
            get { return _uomCodes; }
            set { SetProperty(ref _uomCodes, value); }
        }
        public ProductionBOMTypeCodes ProductionBOMTypeCodeList
        {
            get { return _productionBOMTypeCodes; }
            set { SetProperty(ref _productionBOMTypeCodes, value); }
        }
        public ObservableCollection<ProductionBOMConsumption> BOMConsumptionList
        {
            get
            {
                // Created on first read so bindings and OnAdd always get a collection, but the
                // methods that read _bomConsumptionList directly still see null until this getter
                // has run.
                if (_bomConsumptionList == null)
                    _bomConsumptionList = new ObservableCollection<ProductionBOMConsumption>();
                return _bomConsumptionList;
            }
            set
            {
                SetProperty(ref _bomConsumptionList, value);
            }
        }

        public ProductionBOMDialogViewModel(IProductService productService, UOMCodes uomCodes, ProductionBOMTypeCodes productionBOMTypeCodes)
            : base(productService)
        {
            AddCommand              = new DelegateCommand(OnAdd);
            DeleteCommand           = new DelegateCommand(OnDelete);
            ConfirmCommand          = new DelegateCommand(OnConfirm);
            CancelCommand           = new DelegateCommand(OnCancel);

            _uomCodes = uomCodes;
            _productionBOMTypeCodes = productionBOMTypeCodes;

            Title = (string)Application.Current.Resources["Title.ProductionBOM"];

             // The dialog starts on page 1 with 2 rows per page; GetRecordsBy overwrites both when
             // the pager asks for another page.
             _pageNumber = 1;
            _pageRowCount = 2;
        }

        #region Events - Action Methods
        protected sealed override void OnLoad()
        {
            // Fetch only when no page is loaded yet, so reopening keeps the page already shown.
            if (_entityList.Count == 0)
            {
                GetEntitiesBySearchText();
            }
        }
        /// <summary>
        /// Works on copies of both lists and assigns them back at the end, so each property raises
        /// a single change for the whole new list. For example, two ticked rows give two new lines,
        /// and both products go into the filter list, are marked Delete and are unticked.
        /// </summary>
        public void OnAdd()
        {
            var entityList = new ObservableCollection<Product>(EntityList);
            var bomConsumptionList = new ObservableCollection<ProductionBOMConsumption>(BOMConsumptionList);
            foreach (var product in entityList)
            {
                if (product.IsSelected == true)
                {
                    _filterList.Add(product);

                    product.Action = ListAction.Delete;
                    product.IsSelected = false;
                    bomConsumptionList.Add(new ProductionBOMConsumption()
                    {
                        Product = product, BOMType = _productionBOMTypeCodes.ListOfCodes.ToList().Find(b => b.CodeName.Equals("Inputs"))
                    });
                }
            }
            EntityList          = entityList;
            BOMConsumptionList  = bomConsumptionList;
        }
        public void OnDelete()
        {
            // Walks backwards so RemoveAt does not shift the indexes still to be visited; editing
            // in place lets the collection raise a removal notice per line.
            for (int i = _bomConsumptionList.Count - 1; i >= 0; i--)
            {
                if (_bomConsumptionList[i].IsSelected)
                {
                    // The product is no longer chosen: out of the filter list and unmarked on the page.
                    int productID = _bomConsumptionList[i].Product.ProductID;
                    _filterList.RemoveAll(f => f.ProductID == productID);
                    // Only rows on the current page are reset here; other pages lose the mark on
                    // reload because the filter list no longer holds the ID.
                    foreach (var product in _entityList.Where(p => p.ProductID == productID)) product.Action = ListAction.None;
                    _bomConsumptionList.RemoveAt(i);
                }
            }
        }
        public void OnConfirm()
        {
            var result = ButtonResult.None;
            // OK whenever the collection exists, even with zero lines; None only if it was never
            // created.
            if (_bomConsumptionList != null)
            {
                result = ButtonResult.OK;
            }
            var returnParameters = new DialogParameters();
            returnParameters.Add("SelectedProductionBOMList", _bomConsumptionList);

            this.RaiseRequestClose(new DialogResult(result, returnParameters));
        }

        public void OnCancel()
        {
            var result = ButtonResult.None;

            // Cancel closes without return parameters.
            result = ButtonResult.Cancel;
            this.RaiseRequestClose(new DialogResult(result));
        }
        #endregion Events - Action Methods
        #region Open GUI Methods - Overriding


        protected sealed override void GetEntitiesBySearchText()
        {
            // The service fills the total and filtered counts through ref; only the total is
            // shown, so 42 rows appear as "(42)".
            EntityList          = new ObservableCollection<Product>(_service.GetEntitiesBySearchText(_pageNumber, _pageRowCount, _searchText, null, ref _numberOfTotalRows, ref _numberOfFilteredRows));
            NumberOfRows    = "(" + _numberOfTotalRows.ToString() + ")";
            foreach (var product in _entityList)
            {
                // Matches by ProductID because each fetch yields new Product objects, so products
                // chosen earlier still show as taken after paging or searching.
                if (_filterList != null && _filterList.Any(f => f.ProductID == product.ProductID ))
                    product.Action = ListAction.Delete; 
            }
        }
        protected sealed override void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;


            // Compared case-insensitively; null or any other text closes with None, and no
            // parameters are returned either way.
            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
            }
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            var returnParameters = new DialogParameters();

            this.RaiseRequestClose(new DialogResult(result, returnParameters));
        }
        public sealed override void OnDialogOpened(IDialogParameters parameters)
        {
            // The caller's list becomes the shared filter list that OnAdd, OnDelete and each
            // reload read and change.
            _filterList = parameters.GetValue<List<Product>>("Filters");
        }
        /// <summary>
        /// Pager entry point: stores the page and page size, reloads, and returns the new page's
        /// rows as objects.
        /// </summary>
        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {
            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;

            GetEntitiesBySearchText();

            return EntityList.ToList<object>();
        }
        protected sealed override void OnSelectionChanged(object parameter)
        {
            var result = ButtonResult.None;


            if (parameter != null)
            {
                result = ButtonResult.OK;
            }
            var returnParameters = new DialogParameters();
            // Unlike OnConfirm, this returns the selected object itself under the same key, with
            // OK only when it is non-null.
            returnParameters.Add("SelectedProductionBOMList", parameter);

            this.RaiseRequestClose(new DialogResult(result, returnParameters));
        }

        #endregion Open GUI Methods - Overriding
    }
}
