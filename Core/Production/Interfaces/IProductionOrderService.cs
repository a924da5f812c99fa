using System.Collections.ObjectModel;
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
    }
}
