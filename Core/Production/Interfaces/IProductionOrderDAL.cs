using System;
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductionOrderDAL
    {
        /// <summary>
        /// Table 0: the request's production orders (not deleted) by process order, each with the quality_check_list_id of its
        /// inspection; 1: the manufacturing processes they use; 2: their equipment; 3: their workers; 4: their wood patterns;
        /// 5: their check lists; 6: their products. The other reads of orders return the same tables.
        /// </summary>
        DataSet GetProductionOrdersBySalesProduction(int? salesProductionID);
        DataSet GetProductionOrderByID(int productionOrderID);
        /// <summary>One page (1-based) of the orders, newest first, deleted ones only with chkDelete; table 7: total_row_count (all orders), filtered_row_count.</summary>
        DataSet GetProductionOrdersByFilter(uint pageNumber, uint pageRowCount, bool chkDelete);
        /// <summary>A page of the orders waiting for the in-production inspection; table 7 as GetProductionOrdersByFilter.</summary>
        DataSet GetProductionOrdersForInProductionQI(uint pageNumber, uint pageRowCount);
        /// <summary>A page of the orders waiting for the production inspection; table 7 as GetProductionOrdersByFilter.</summary>
        DataSet GetProductionOrdersForProductionQI(uint pageNumber, uint pageRowCount);
        int InsertProductionOrder(int? salesProductionID, int productID, int manufacturingProcessID, int processOrder, bool isLastProcess, string specialNotes,
            int? equipmentID, int? workerID, double? estimatedProductionTime, DateTime? orderedDate, DateTime? dueDate, int productionOrderStatusID,
            DateTime? startDate, double? qty, double? qtyHalfFinished, bool isVisionInspectionRequested, bool useIntermediateProduct, string notes,
            int? defaultIssuingLocationID, int? defaultReceivingLocationID, int? woodPatternID, int appUserID);
        void UpdateProductionOrder(int productionOrderID, int processOrder, bool isLastProcess, string specialNotes, int? equipmentID, int? workerID,
            double? estimatedProductionTime, DateTime? orderedDate, DateTime? dueDate, int productionOrderStatusID, DateTime? startDate, double? qty,
            double? qtyHalfFinished, bool isVisionInspectionRequested, string notes, int? defaultIssuingLocationID, int? defaultReceivingLocationID,
            bool? isQualityCheckPassed, bool? isOpticalInspectionPassed, bool useIntermediateProduct, int? woodPatternID, int appUserID);
        void DeleteProductionOrder(int productionOrderID, int appUserID);
    }
}
