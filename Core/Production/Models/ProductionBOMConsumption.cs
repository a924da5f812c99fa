/*
 * One bill-of-materials line of a process step, held in
 * ProductManufacturingProcess.ProductionBOMList: a BOM type code, the product consumed and its
 * quantity, which reads 0 when unset because it is not nullable.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ProductionBOMConsumption : ModelBase
    {
        private int _productionBOMConsumptionID;
        private Code _bOMType;
        private Product _product;
        private double _qty;

        public int ProductionBOMConsumptionID { get => _productionBOMConsumptionID; set => SetProperty(ref _productionBOMConsumptionID, value); }
        public Code BOMType { get => _bOMType; set => SetProperty(ref _bOMType, value); }
        public Product Product { get => _product; set => SetProperty(ref _product, value); }
        public double Qty { get => _qty; set => SetProperty(ref _qty, value); }
    }
}
