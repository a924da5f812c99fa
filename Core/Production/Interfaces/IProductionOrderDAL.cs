using System;
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductionOrderDAL
    {
        /// <summary>
        /// Table 0: the request's production orders (not deleted) by process order; 1: the manufacturing processes they use;
        /// 2: their equipment; 3: their workers; 4: their wood patterns.
        /// </summary>
        DataSet GetProductionOrdersBySalesProduction(int? salesProductionID);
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
