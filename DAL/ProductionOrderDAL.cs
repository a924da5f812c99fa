using System;
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class ProductionOrderDAL : DataAccess, IProductionOrderDAL
    {
        public DataSet GetProductionOrdersBySalesProduction(int? salesProductionID)
        {
            const string orders = "FROM production_order po WHERE po.sales_production_id = @id AND NOT po.deleted_flag";
            return GetDataSet(@"SELECT po.production_order_id, po.sales_production_id, po.product_id, po.manufacturing_process_id, po.process_order,
                    po.is_last_process, po.special_notes, po.equipment_id, po.worker_id, po.estimated_production_time, po.ordered_date, po.due_date,
                    po.production_order_status_id, po.start_date, po.qty, po.qty_half_finished, po.is_vision_inspection_requested,
                    po.use_intermediate_product, po.notes, po.default_issuing_location_id, po.default_receiving_location_id, po.is_quality_check_passed,
                    po.is_optical_inspection_passed, po.wood_pattern_id, po.created_date, po.modified_date " + orders + @"
                    ORDER BY po.process_order, po.production_order_id;
                SELECT m.manufacturing_process_id, m.manufacturing_process_name, m.manufacturing_process_description, m.process_type_id, m.color,
                    m.sort_order, m.is_quality_check_required, m.is_optical_inspection_available, m.modified_date FROM manufacturing_process m
                    WHERE m.manufacturing_process_id IN (SELECT po.manufacturing_process_id " + orders + @");
                SELECT e.equipment_id, e.equipment_code, e.equipment_name FROM equipment e WHERE e.equipment_id IN (SELECT po.equipment_id " + orders + @");
                SELECT w.worker_id, w.worker_name, w.worker_type_id FROM worker w WHERE w.worker_id IN (SELECT po.worker_id " + orders + @");
                SELECT " + SqlParts.WoodPattern + " FROM wood_pattern w WHERE w.wood_pattern_id IN (SELECT po.wood_pattern_id " + orders + ");",
                "id", salesProductionID);
        }

        public int InsertProductionOrder(int? salesProductionID, int productID, int manufacturingProcessID, int processOrder, bool isLastProcess, string specialNotes,
            int? equipmentID, int? workerID, double? estimatedProductionTime, DateTime? orderedDate, DateTime? dueDate, int productionOrderStatusID,
            DateTime? startDate, double? qty, double? qtyHalfFinished, bool isVisionInspectionRequested, bool useIntermediateProduct, string notes,
            int? defaultIssuingLocationID, int? defaultReceivingLocationID, int? woodPatternID, int appUserID)
        {
            return (int)ExecuteScalar(@"INSERT INTO production_order (sales_production_id, product_id, manufacturing_process_id, process_order, is_last_process,
                    special_notes, equipment_id, worker_id, estimated_production_time, ordered_date, due_date, production_order_status_id, start_date, qty,
                    qty_half_finished, is_vision_inspection_requested, use_intermediate_product, notes, default_issuing_location_id,
                    default_receiving_location_id, wood_pattern_id, created_by, modified_by)
                VALUES (@salesProductionID, @productID, @manufacturingProcessID, @processOrder, @isLastProcess, @specialNotes, @equipmentID, @workerID,
                    @estimatedProductionTime, @orderedDate, @dueDate, @statusID, @startDate, @qty, @qtyHalfFinished, @isVisionInspectionRequested,
                    @useIntermediateProduct, @notes, @issuingLocationID, @receivingLocationID, @woodPatternID, @appUserID, @appUserID)
                RETURNING production_order_id",
                "salesProductionID", salesProductionID, "productID", productID, "manufacturingProcessID", manufacturingProcessID, "processOrder", processOrder,
                "isLastProcess", isLastProcess, "specialNotes", specialNotes, "equipmentID", equipmentID, "workerID", workerID,
                "estimatedProductionTime", estimatedProductionTime, "orderedDate", orderedDate, "dueDate", dueDate, "statusID", productionOrderStatusID,
                "startDate", startDate, "qty", qty, "qtyHalfFinished", qtyHalfFinished, "isVisionInspectionRequested", isVisionInspectionRequested,
                "useIntermediateProduct", useIntermediateProduct, "notes", notes, "issuingLocationID", defaultIssuingLocationID,
                "receivingLocationID", defaultReceivingLocationID, "woodPatternID", woodPatternID, "appUserID", appUserID);
        }

        public void UpdateProductionOrder(int productionOrderID, int processOrder, bool isLastProcess, string specialNotes, int? equipmentID, int? workerID,
            double? estimatedProductionTime, DateTime? orderedDate, DateTime? dueDate, int productionOrderStatusID, DateTime? startDate, double? qty,
            double? qtyHalfFinished, bool isVisionInspectionRequested, string notes, int? defaultIssuingLocationID, int? defaultReceivingLocationID,
            bool? isQualityCheckPassed, bool? isOpticalInspectionPassed, bool useIntermediateProduct, int? woodPatternID, int appUserID)
        {
            ExecuteNonQuery(@"UPDATE production_order SET process_order = @processOrder, is_last_process = @isLastProcess, special_notes = @specialNotes,
                    equipment_id = @equipmentID, worker_id = @workerID, estimated_production_time = @estimatedProductionTime, ordered_date = @orderedDate,
                    due_date = @dueDate, production_order_status_id = @statusID, start_date = @startDate, qty = @qty, qty_half_finished = @qtyHalfFinished,
                    is_vision_inspection_requested = @isVisionInspectionRequested, notes = @notes, default_issuing_location_id = @issuingLocationID,
                    default_receiving_location_id = @receivingLocationID, is_quality_check_passed = @isQualityCheckPassed,
                    is_optical_inspection_passed = @isOpticalInspectionPassed, use_intermediate_product = @useIntermediateProduct,
                    wood_pattern_id = @woodPatternID, modified_by = @appUserID, modified_date = now()
                WHERE production_order_id = @id",
                "id", productionOrderID, "processOrder", processOrder, "isLastProcess", isLastProcess, "specialNotes", specialNotes,
                "equipmentID", equipmentID, "workerID", workerID, "estimatedProductionTime", estimatedProductionTime, "orderedDate", orderedDate,
                "dueDate", dueDate, "statusID", productionOrderStatusID, "startDate", startDate, "qty", qty, "qtyHalfFinished", qtyHalfFinished,
                "isVisionInspectionRequested", isVisionInspectionRequested, "notes", notes, "issuingLocationID", defaultIssuingLocationID,
                "receivingLocationID", defaultReceivingLocationID, "isQualityCheckPassed", isQualityCheckPassed,
                "isOpticalInspectionPassed", isOpticalInspectionPassed, "useIntermediateProduct", useIntermediateProduct, "woodPatternID", woodPatternID,
                "appUserID", appUserID);
        }

        /// <summary>Marks the order deleted.</summary>
        public void DeleteProductionOrder(int productionOrderID, int appUserID)
        {
            ExecuteNonQuery(@"UPDATE production_order SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE production_order_id = @id", "id", productionOrderID, "appUserID", appUserID);
        }
    }
}
