using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductionOrderService
    {
        ObservableCollection<ProductionOrder> GetProductionOrdersByFilter(uint pageNumber, uint pageRowCount, bool chkDelete, out uint numberOfTotalRows, out uint numberOfFilteredRows);
        ObservableCollection<ProductionOrder> GetProductionOrdersForInProductionQIByFilter(uint pageNumber, uint pageRowCount, out uint numberOfTotalRows, out uint numberOfFilteredRows);
        ObservableCollection<ProductionOrder> GetProductionOrdersForProductionQIByFilter(uint pageNumber, uint pageRowCount, out uint numberOfTotalRows, out uint numberOfFilteredRows);
        void DeleteProductionOrder(ProductionOrder productionOrder, ILoginUser loginUser);
        ObservableCollection<ProductionOrder> GetProductionOrdersBySalesProduction(SalesProduction salesProduction);
        /// <summary>The order (null when there is none) and, through product, its product.</summary>
        ProductionOrder GetProductionOrderByID(int productionOrderID, out Product product);
        /// <summary>Inserts the order (ProductionOrderID 0) for the request and product, else updates it; the order is then unchanged.</summary>
        void SaveProductionOrder(ProductionOrder productionOrder, int? salesProductionID, int productID, ILoginUser loginUser);
    }
}
