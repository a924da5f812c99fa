/*
 * Reads and writes production orders and selects the orders awaiting inspection. Every read goes
 * through GetOrders, which runs the order query and then one lookup table per referenced entity,
 * each limited by re-running that query as a subquery. Paged reads add a counts table through
 * GetPage, and the two inspection reads build their filter in GetInspection. An order's check list
 * is derived in SQL, either from the product's list or from its routing step's list. Deleting only
 * sets deleted_flag, which the list reads filter out.
 */
using System;
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class ProductionOrderDAL : DataAccess, IProductionOrderDAL
    {
        // The check list of an order's inspection: the product's ProductionQI list for the production inspection, the list of
        // the product's routing step for the order's process for the in-production inspection; an order shows the first for
        // its last process, else the second.
        private const string ProductList = @"(SELECT q.quality_check_list_id FROM product_quality_check_list q JOIN code t ON t.code_id = q.quality_check_type_id
            WHERE q.product_id = po.product_id AND t.code_name = 'ProductionQI')";
        /// <summary>
        /// Like ProductList, this is a scalar subquery: PostgreSQL raises an error if it yields
        /// more than one row. It relies on one step per product and process, the key of the step
        /// upsert in ProductManufacturingProcessDAL. With no step, or a step without a list, it
        /// yields null.
        /// </summary>
        private const string StepList = @"(SELECT s.quality_check_list_id FROM product_manufacturing_process s
            WHERE s.product_id = po.product_id AND s.manufacturing_process_id = po.manufacturing_process_id)";
        /// <summary>
        /// Appends the derived quality_check_list_id after po.*, and the check list lookup in
        /// GetOrders reads that column, so any page must carry it. The string ends with a space so
        /// callers append their WHERE directly.
        /// </summary>
        private const string Orders = "SELECT po.*, CASE WHEN po.is_last_process THEN " + ProductList + " ELSE " + StepList + " END AS quality_check_list_id FROM production_order po ";

        /// <summary>Tables 0-6 (see IProductionOrderDAL) for the orders that page selects, then the SELECTs of more.</summary>
        private static DataSet GetOrders(string page, string more, params object[] parameters)
        {
            // of turns a column into an IN test against the page, re-run as a subquery. Each
            // lookup table then holds only rows referenced by the page's orders, and the page's
            // parameters serve every copy. Each test ends with ';', which lets more follow the
            // product table directly.
            Func<string, string> of = column => " IN (SELECT x." + column + " FROM (" + page + ") x);";
            // The page must expose all six id columns that of tests, or the batch fails at the
            // first missing one.
            return GetDataSet(page + @";
                SELECT m.manufacturing_process_id, m.manufacturing_process_name FROM manufacturing_process m
                    WHERE m.manufacturing_process_id" + of("manufacturing_process_id") + @"
                SELECT e.equipment_id, e.equipment_name FROM equipment e WHERE e.equipment_id" + of("equipment_id") + @"
                SELECT w.worker_id, w.worker_name FROM worker w WHERE w.worker_id" + of("worker_id") + @"
                SELECT w.wood_pattern_id, w.wood_pattern_code FROM wood_pattern w WHERE w.wood_pattern_id" + of("wood_pattern_id") + @"
                SELECT l.quality_check_list_id, l.quality_check_list_name FROM quality_check_list l WHERE l.quality_check_list_id" + of("quality_check_list_id") + @"
                SELECT p.product_id, p.product_number, p.product_name FROM product p WHERE p.product_id" + of("product_id") + more, parameters);
        }

        /// <summary>A page of the orders of filter (a FROM ... WHERE of rows aliased po), newest first, and table 7: the counts.</summary>
        private static DataSet GetPage(string filter, string total, uint pageNumber, uint pageRowCount, params object[] parameters)
        {
            // Ordering by the unique production_order_id makes each re-run of the paged subquery
            // pick the same rows, so the lookup tables match table 0. The @rowCount and @offset
            // used here come from PageParameters, since no other parameters are added.
            return GetOrders("SELECT po.* " + filter + " ORDER BY po.production_order_id DESC LIMIT @rowCount OFFSET @offset", SqlParts.Counts(total, filter),
                SqlParts.PageParameters(pageNumber, pageRowCount, parameters));
        }

        public DataSet GetProductionOrdersBySalesProduction(int? salesProductionID)
        {
            // A null salesProductionID makes the test po.sales_production_id = NULL, which is
            // never true in SQL. The result is then empty tables, not orders without a sales
            // production. more is empty, so no counts table follows.
            return GetOrders(Orders + "WHERE po.sales_production_id = @id AND NOT po.deleted_flag ORDER BY po.process_order, po.production_order_id", "",
                "id", salesProductionID);
        }

        public DataSet GetProductionOrderByID(int productionOrderID)
        {
            // There is no deleted_flag test, so a deleted order is still returned by its id.
            return GetOrders(Orders + "WHERE po.production_order_id = @id", "", "id", productionOrderID);
        }

        public DataSet GetProductionOrdersByFilter(uint pageNumber, uint pageRowCount, bool chkDelete)
        {
            // With chkDelete true the condition also admits deleted orders. Orders is wrapped as a
            // derived table named po so that SELECT po.* in GetPage carries quality_check_list_id.
            // The total source is all of production_order, with no deleted test.
            return GetPage("FROM (" + Orders + "WHERE @chkDelete OR NOT po.deleted_flag) po", "FROM production_order", pageNumber, pageRowCount,
                "chkDelete", chkDelete);
        }

        /// <summary>Not deleted, in status InProduction, of a process that requires a quality check, with a check list on its routing step.</summary>
        public DataSet GetProductionOrdersForInProductionQI(uint pageNumber, uint pageRowCount)
        {
            // StepList finds the list on the routing step of the order's own process, and the join
            // to manufacturing_process brings in is_quality_check_required. s is the status code
            // alias joined in GetInspection.
            return GetInspection(StepList, "JOIN manufacturing_process m ON m.manufacturing_process_id = po.manufacturing_process_id " +
                "WHERE s.code_name = 'InProduction' AND m.is_quality_check_required", pageNumber, pageRowCount);
        }

        /// <summary>Not deleted, of the last process, Completed and not yet judged (is_quality_check_passed null), with a ProductionQI list on its product.</summary>
        public DataSet GetProductionOrdersForProductionQI(uint pageNumber, uint pageRowCount)
        {
            // Once UpdateProductionOrder stores a non-null isQualityCheckPassed, the order leaves
            // this page. Setting it back to null brings the order back.
            return GetInspection(ProductList, "WHERE s.code_name = 'Completed' AND po.is_last_process AND po.is_quality_check_passed IS NULL", pageNumber, pageRowCount);
        }

        private static DataSet GetInspection(string checkList, string where, uint pageNumber, uint pageRowCount)
        {
            // The check list is computed in the inner SELECT so the outer WHERE can drop orders
            // without one. where is spliced between the status join and the appended AND NOT
            // po.deleted_flag, so it must begin with its own JOIN or WHERE and end in a condition.
            string filter = "FROM (SELECT po.*, " + checkList + @" AS quality_check_list_id FROM production_order po
                JOIN code s ON s.code_id = po.production_order_status_id " + where + " AND NOT po.deleted_flag) po WHERE po.quality_check_list_id IS NOT NULL";
            // The same filter is passed as both the total and the filtered source, so both counts
            // in table 7 come from the inspection rows.
            return GetPage(filter, filter, pageNumber, pageRowCount);
        }

        public int InsertProductionOrder(int? salesProductionID, int productID, int manufacturingProcessID, int processOrder, bool isLastProcess, string specialNotes,
            int? equipmentID, int? workerID, double? estimatedProductionTime, DateTime? orderedDate, DateTime? dueDate, int productionOrderStatusID,
            DateTime? startDate, double? qty, double? qtyHalfFinished, bool isVisionInspectionRequested, bool useIntermediateProduct, string notes,
            int? defaultIssuingLocationID, int? defaultReceivingLocationID, int? woodPatternID, int appUserID)
        {
            // Status, dates, locations and flags all come from the caller. No check list is
            // written, because reads derive it. RETURNING hands back the new order's id.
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
            // Sales production, product and process are not in the SET list, so they keep their
            // inserted values. Every listed column is overwritten, so null arguments clear stored
            // values. The quality and optical inspection results are written only here.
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
            // A soft delete: the row stays, so GetProductionOrderByID still returns it. The sales
            // production and inspection reads skip it, and the filtered page skips it unless
            // chkDelete is true.
            ExecuteNonQuery(@"UPDATE production_order SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE production_order_id = @id", "id", productionOrderID, "appUserID", appUserID);
        }
    }
}
