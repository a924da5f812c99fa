/*
 * Service contract for sales productions as models. It returns paged sales lines with counts by
 * ref, and sales productions by sales line, by filter or by production order. It also reads the
 * production attributes for a sales production and product, and saves a sales production.
 */
using System;
using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface ISalesProductionService
    {
        ObservableCollection<SalesLine> GetSalesLineListByPage(uint pageNumber, uint pageRowCount, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
        ObservableCollection<SalesProduction> GetSalesProductionsBySalesLine(SalesLine salesLine);
        ObservableCollection<SalesProduction> GetSalesProductions(int productID, int customerID, string salesOrderNumber, DateTime fromDueDate, DateTime toDueDate);
        SalesProduction GetSalesProductionByProductionOrderID(int productionOrderID);
        ProductionProductAttribute GetProductionProductAttributeByProductID(SalesProduction salesProduction, Product product);
        ProductionProcessAttribute GetProductionProcessAttributeByProductID(SalesProduction salesProduction, Product product);
        /// <summary>
        /// The save takes the product-level ProductProductAttribute and ProductProcessAttribute
        /// models, while the reads above return ProductionProductAttribute and
        /// ProductionProcessAttribute.
        /// </summary>
        void SaveSalesProduction(SalesProduction salesProduction, ProductProductAttribute productProductAttribute, ProductProcessAttribute productProcessAttribute, ILoginUser loginUser);
    }
}
