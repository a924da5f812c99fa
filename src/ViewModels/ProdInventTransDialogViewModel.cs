/*
 * Backs a lookup dialog listing the BOM consumption rows of one product. All rows are fetched once
 * when the dialog opens and kept in memory. Each time the pager calls GetRecordsBy, it sets the
 * page number and size, and GetEntitiesBySearchText filters and pages the cached rows and rebuilds
 * EntityList.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// The material consumption of the passed "Product" (its routing's BOM rows), paged by the view's pager and filtered by
    /// the search text on the consumed product's ID.
    /// </summary>
    public class ProdInventTransDialogViewModel : LookupDialogViewModelBase<ProductionBOMConsumption, IProductManufacturingProcessService>, IPageControlContract
    {
        private List<ProductionBOMConsumption> _consumptions;

        public ProdInventTransDialogViewModel(IProductManufacturingProcessService productManufacturingProcessService)
            : base(productManufacturingProcessService)
        {
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            Product product = parameters.GetValue<Product>("Product");
            // A missing product sends ID 0 to the service.
            _consumptions = _service.GetProductionBOMConsumptionByProductID(product?.ProductID ?? 0).ToList();
        }

        protected override void GetEntitiesBySearchText()
        {
            // The search text can match anywhere in the ID's decimal digits, so "12" finds product
            // 312 and product 1205.
            List<ProductionBOMConsumption> found = _consumptions.Where(c => c.Product.ProductID.ToString().Contains(_searchText)).ToList();
            _numberOfTotalRows = (uint)_consumptions.Count;
            _numberOfFilteredRows = (uint)found.Count;
            // Page numbers start at 1. With 20 rows a page, page 2 skips 20 rows and takes up to
            // 20.
            EntityList = new ObservableCollection<ProductionBOMConsumption>(found.Skip((int)((_pageNumber - 1) * _pageRowCount)).Take((int)_pageRowCount));
            // The shown count is the unfiltered total, not the number of matches.
            NumberOfRows = "(" + _numberOfTotalRows + ")";
        }

        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {
            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;
            GetEntitiesBySearchText();
            return EntityList.ToList<object>();
        }
    }
}
