/*
 * Declares data access for quality check results of production orders, on two levels. The result
 * row belongs to an order, check type and check list and carries a date, a sampling quantity and a
 * passed quantity. Detail rows sit under it, one per check point, each with a quantity, an
 * optional numeric value, and quality value and result ids. Reads return raw DataTables or
 * DataSets, looked up by order, by result id or by date range.
 */
using System;
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductionQualityCheckResultDAL
    {
        /// <summary>
        /// The check type is given by name here and in
        /// GetProductionQualityCheckResultPassedQtyByProductionOrderID, but by id in
        /// GetProductionQualityCheckResult.
        /// </summary>
        DataSet GetProductionQualityCheckResultByProductionOrder(int productionOrderID, string qualityCheckType);
        int InsertProductionQualityCheckResult(int productionOrderID, int qualityCheckTypeID, int qualityCheckListID, DateTime qualityCheckDate,
            double samplingQty, double passedQty, int appUserID);
        void UpdateProductionQualityCheckResult(int productionQualityCheckResultID, int productionOrderID, int qualityCheckTypeID, int qualityCheckListID,
            DateTime qualityCheckDate, double samplingQty, double passedQty, int appUserID);
        /// <summary>
        /// value may be null, but qualityValueID and resultID are non-nullable ints, so every
        /// detail row needs both.
        /// </summary>
        int InsertProductionQualityCheckResultDetails(int productionQualityCheckResultID, int qualityCheckPointID, double qty, double? value,
            int qualityValueID, int resultID, int appUserID);
        void UpdateProductionQualityCheckResultDetails(int productionQualityCheckResultDetailsID, int productionQualityCheckResultID, int qualityCheckPointID,
            double qty, double? value, int qualityValueID, int resultID, int appUserID);
        void DeleteProductionQualityCheckResultDetails(int productionQualityCheckResultDetailsID, int appUserID);
        DataTable GetProductionQualityCheckResultByProductionQualityCheckResultID(int productionQualityCheckResultID);
        DataSet GetProductionQualityCheckResultDetailsList(int productionQualityCheckResultID);
        DataSet GetProductionQualityResultByDates(DateTime fromDate, DateTime toDate);
        DataSet GetProductionQualityResultDetailsByDates(DateTime fromDate, DateTime toDate);
        DataTable GetProductionQualityCheckResult(int productionOrderID, int qualityCheckTypeID);
        DataTable GetProductionQualityCheckResultPassedQtyByProductionOrderID(int productionOrderID, string qualityCheckType);
    }
}
