/*
 * Service contract for a product's manufacturing steps as models. It reads the steps of a Product
 * and saves an edited list of them for that product in one call with the acting user. It also
 * reads the product's BOM consumption by product id.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductManufacturingProcessService
    {
        ObservableCollection<ProductManufacturingProcess> GetProductManufacturingProcesses(Product product);
        void UpdateProductManufacturingProcesses(Product entity, ObservableCollection<ProductManufacturingProcess> productManufacturingProcessList, ILoginUser loginUser);
        ObservableCollection<ProductionBOMConsumption> GetProductionBOMConsumptionByProductID(int productID);
    }
}
