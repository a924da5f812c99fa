/*
 * Stores and reads production quality-check results: a header row per check of a production order,
 * and detail rows per check point. The header row holds a check date and sampling and passed
 * quantities. The detail rows hold a quantity, an optional value and result codes. Each detail
 * insert takes a header id, such as the one the header insert returns. The shared fragments keep
 * the order and check-type lookup, and the day range, the same in every query that uses them.
 * Details are soft-deleted with a flag that the detail reads skip.
 */
using System;
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class ProductionQualityCheckResultDAL : DataAccess, IProductionQualityCheckResultDAL
    {
        // The results of the order whose check type has the code name qualityCheckType.
        private const string OfOrder = @"FROM production_quality_check_result r JOIN code t ON t.code_id = r.quality_check_type_id
            WHERE r.production_order_id = @productionOrderID AND t.code_name = @qualityCheckType::text";
        /// <summary>
        /// The ::date casts drop any time of day from both parameters. The upper bound is the day
        /// after toDate and is excluded, so a check stamped late on the toDate day is still in
        /// range. When fromDate is later than toDate, no row qualifies.
        /// </summary>
        private const string Dates = "r.quality_check_date >= @fromDate::date AND r.quality_check_date < @toDate::date + 1";

        /// <summary>Table 0: the results of the order whose check type has the code name qualityCheckType; table 1: their check lists.</summary>
        public DataSet GetProductionQualityCheckResultByProductionOrder(int productionOrderID, string qualityCheckType)
        {
            // Both statements run in one call and come back as two tables. The second statement
            // reuses OfOrder as a subquery, so it returns only the lists that this order's results
            // reference, and IN yields each list once. A null or unknown qualityCheckType matches
            // no code, so both tables are empty.
            return GetDataSet(@"SELECT r.production_quality_check_result_id, r.quality_check_type_id, r.quality_check_list_id, r.quality_check_date,
                    r.sampling_qty, coalesce(r.passed_qty, 0) AS passed_qty " + OfOrder + @"
                    ORDER BY r.quality_check_date, r.production_quality_check_result_id;
                SELECT " + SqlParts.QualityCheckList + @" FROM quality_check_list l
                    WHERE l.quality_check_list_id IN (SELECT r.quality_check_list_id " + OfOrder + ");",
                "productionOrderID", productionOrderID, "qualityCheckType", qualityCheckType);
        }

        public int InsertProductionQualityCheckResult(int productionOrderID, int qualityCheckTypeID, int qualityCheckListID, DateTime qualityCheckDate,
            double samplingQty, double passedQty, int appUserID)
        {
            // RETURNING hands back the generated key, which is unboxed with a direct cast. That
            // key is the header id that detail inserts take. Both audit columns start as
            // appUserID.
            return (int)ExecuteScalar(@"INSERT INTO production_quality_check_result (production_order_id, quality_check_type_id, quality_check_list_id,
                quality_check_date, sampling_qty, passed_qty, created_by, modified_by)
                VALUES (@productionOrderID, @qualityCheckTypeID, @qualityCheckListID, @qualityCheckDate, @samplingQty, @passedQty, @appUserID, @appUserID)
                RETURNING production_quality_check_result_id",
                "productionOrderID", productionOrderID, "qualityCheckTypeID", qualityCheckTypeID, "qualityCheckListID", qualityCheckListID,
                "qualityCheckDate", qualityCheckDate, "samplingQty", samplingQty, "passedQty", passedQty, "appUserID", appUserID);
        }

        public void UpdateProductionQualityCheckResult(int productionQualityCheckResultID, int productionOrderID, int qualityCheckTypeID, int qualityCheckListID,
            DateTime qualityCheckDate, double samplingQty, double passedQty, int appUserID)
        {
            // Every column is overwritten, including the order and the check type, so the caller
            // must pass all current values, not only the changed ones. An id that matches no row
            // changes nothing.
            ExecuteNonQuery(@"UPDATE production_quality_check_result SET production_order_id = @productionOrderID, quality_check_type_id = @qualityCheckTypeID,
                quality_check_list_id = @qualityCheckListID, quality_check_date = @qualityCheckDate, sampling_qty = @samplingQty, passed_qty = @passedQty,
                modified_by = @appUserID, modified_date = now() WHERE production_quality_check_result_id = @id",
                "id", productionQualityCheckResultID, "productionOrderID", productionOrderID, "qualityCheckTypeID", qualityCheckTypeID,
                "qualityCheckListID", qualityCheckListID, "qualityCheckDate", qualityCheckDate, "samplingQty", samplingQty, "passedQty", passedQty,
                "appUserID", appUserID);
        }

        public int InsertProductionQualityCheckResultDetails(int productionQualityCheckResultID, int qualityCheckPointID, double qty, double? value,
            int qualityValueID, int resultID, int appUserID)
        {
            return (int)ExecuteScalar(@"INSERT INTO production_quality_check_result_details (production_quality_check_result_id, quality_check_point_id, qty, value,
                quality_value_id, result_id, created_by, modified_by)
                VALUES (@resultHeaderID, @qualityCheckPointID, @qty, @value, @qualityValueID, @resultID, @appUserID, @appUserID)
                RETURNING production_quality_check_result_details_id",
                "resultHeaderID", productionQualityCheckResultID, "qualityCheckPointID", qualityCheckPointID, "qty", qty, "value", value,
                "qualityValueID", qualityValueID, "resultID", resultID, "appUserID", appUserID);
        }

        public void UpdateProductionQualityCheckResultDetails(int productionQualityCheckResultDetailsID, int productionQualityCheckResultID, int qualityCheckPointID,
            double qty, double? value, int qualityValueID, int resultID, int appUserID)
        {
            // This rewrites all fields, like the header update, so a different
            // productionQualityCheckResultID moves the line under another header.
            ExecuteNonQuery(@"UPDATE production_quality_check_result_details SET production_quality_check_result_id = @resultHeaderID,
                quality_check_point_id = @qualityCheckPointID, qty = @qty, value = @value, quality_value_id = @qualityValueID, result_id = @resultID,
                modified_by = @appUserID, modified_date = now() WHERE production_quality_check_result_details_id = @id",
                "id", productionQualityCheckResultDetailsID, "resultHeaderID", productionQualityCheckResultID, "qualityCheckPointID", qualityCheckPointID,
                "qty", qty, "value", value, "qualityValueID", qualityValueID, "resultID", resultID, "appUserID", appUserID);
        }

        public void DeleteProductionQualityCheckResultDetails(int productionQualityCheckResultDetailsID, int appUserID)
        {
            // The row stays and only deleted_flag is set, so the detail list and the per-point
            // daily report stop returning it. The header's passed_qty is left as it is.
            ExecuteNonQuery(@"UPDATE production_quality_check_result_details SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE production_quality_check_result_details_id = @id", "id", productionQualityCheckResultDetailsID, "appUserID", appUserID);
        }

        public DataTable GetProductionQualityCheckResultByProductionQualityCheckResultID(int productionQualityCheckResultID)
        {
            // An unknown id gives an empty table, not a row holding 0.
            return GetDataTable(@"SELECT coalesce(passed_qty, 0) AS passed_qty FROM production_quality_check_result
                WHERE production_quality_check_result_id = @id", "id", productionQualityCheckResultID);
        }

        /// <summary>Table 0: the detail lines that are not deleted; table 1: their check points.</summary>
        public DataSet GetProductionQualityCheckResultDetailsList(int productionQualityCheckResultID)
        {
            // Both statements share this filter, so the point table covers only points of this
            // header's lines that are not deleted.
            const string filter = "FROM production_quality_check_result_details d WHERE d.production_quality_check_result_id = @id AND NOT d.deleted_flag";
            return GetDataSet(@"SELECT d.production_quality_check_result_details_id, d.quality_check_point_id, d.qty, d.value, d.quality_value_id, d.result_id,
                    d.created_date, d.modified_date, d.deleted_flag " + filter + @"
                    ORDER BY d.quality_check_point_id, d.production_quality_check_result_details_id;
                SELECT " + SqlParts.QualityCheckPoint + @" FROM quality_check_point p
                    WHERE p.quality_check_point_id IN (SELECT d.quality_check_point_id " + filter + ");",
                "id", productionQualityCheckResultID);
        }

        /// <summary>
        /// One row per day from fromDate to toDate (inclusive): the results' sampling quantity as tested and sampling less
        /// passed as failed.
        /// </summary>
        public DataSet GetProductionQualityResultByDates(DateTime fromDate, DateTime toDate)
        {
            // Only days with at least one result produce a row, keyed by the to_char day text that
            // GROUP BY 1 refers to. A null passed_qty counts as 0 passed. For example, sampling 10
            // with passed 7 gives failed 3, and sampling 10 with passed null gives failed 10.
            return GetDataSet(@"SELECT to_char(r.quality_check_date, 'YYYY-MM-DD') AS quality_check_date, sum(r.sampling_qty) AS tested_qty,
                sum(r.sampling_qty - coalesce(r.passed_qty, 0)) AS failed_qty FROM production_quality_check_result r
                WHERE " + Dates + @" GROUP BY 1 ORDER BY 1", "fromDate", fromDate, "toDate", toDate);
        }

        /// <summary>One row per day and check point name: the detail quantity as tested, the quantity of "Failed" lines as failed.</summary>
        public DataSet GetProductionQualityResultDetailsByDates(DateTime fromDate, DateTime toDate)
        {
            // The inner joins drop results that have no detail lines. The left join keeps lines
            // without a result code in tested_qty. For lines of qty 5 marked Failed and qty 3
            // marked otherwise, tested is 8 and failed is 5. Points that share a name fall into
            // one row.
            return GetDataSet(@"SELECT to_char(r.quality_check_date, 'YYYY-MM-DD') AS quality_check_date, p.quality_check_point_name,
                sum(d.qty) AS tested_qty, coalesce(sum(d.qty) FILTER (WHERE c.code_name = 'Failed'), 0) AS failed_qty
                FROM production_quality_check_result r
                JOIN production_quality_check_result_details d ON d.production_quality_check_result_id = r.production_quality_check_result_id
                JOIN quality_check_point p ON p.quality_check_point_id = d.quality_check_point_id
                LEFT JOIN code c ON c.code_id = d.result_id
                WHERE NOT d.deleted_flag AND " + Dates + @" GROUP BY 1, 2 ORDER BY 1, 2", "fromDate", fromDate, "toDate", toDate);
        }

        /// <summary>
        /// This query filters on the type id rather than the code name, and passed_qty is not
        /// coalesced, so it can be null. Rows come oldest first.
        /// </summary>
        public DataTable GetProductionQualityCheckResult(int productionOrderID, int qualityCheckTypeID)
        {
            return GetDataTable(@"SELECT production_quality_check_result_id, passed_qty FROM production_quality_check_result
                WHERE production_order_id = @productionOrderID AND quality_check_type_id = @qualityCheckTypeID
                ORDER BY quality_check_date, production_quality_check_result_id",
                "productionOrderID", productionOrderID, "qualityCheckTypeID", qualityCheckTypeID);
        }

        /// <summary>The latest result of the order for the check type with that code name first.</summary>
        public DataTable GetProductionQualityCheckResultPassedQtyByProductionOrderID(int productionOrderID, string qualityCheckType)
        {
            // Rows are sorted newest first, with date ties broken by the higher id, so the first
            // row is the latest result. A null passed_qty stays null, and no match gives an empty
            // table.
            return GetDataTable("SELECT r.passed_qty " + OfOrder + @"
                ORDER BY r.quality_check_date DESC, r.production_quality_check_result_id DESC",
                "productionOrderID", productionOrderID, "qualityCheckType", qualityCheckType);
        }
    }
}
