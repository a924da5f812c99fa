/*
 * Stores and queries conformity records, each tied to a sales production, order, product and
 * customer. Insert and update share one list of name-value pairs built by Values, and each adds
 * its own keys. GetConformities loads one sales production with its conformity rows.
 * GetConformityRecord builds a filtered, sorted and paged search over all conformities, joining
 * the related tables for filters and sort columns.
 */
using System;
using System.Data;
using System.Linq;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class ConformityDAL : DataAccess, IConformityDAL
    {
        /// <summary>
        /// Columns read by both GetConformities and GetConformityRecord; a null disposal_record_id
        /// reads as 0.
        /// </summary>
        private const string Columns = @"c.occurrence_type_id, c.conformity_date, c.qty, c.price, c.defective_type_id, c.defective_reason_id, c.result,
            coalesce(c.disposal_record_id, 0) AS disposal_record_id, c.worker_name";

        /// <summary>Table 0: the sales production (a missing due date reads as 0001-01-01); table 1: its conformity rows.</summary>
        public DataSet GetConformities(int salesProductionID)
        {
            // Both statements use the one @id, so an unknown id yields two empty tables.
            return GetDataSet(@"SELECT sales_production_id, sales_order_id, sales_line_id, coalesce(due_date, '0001-01-01') AS due_date
                    FROM sales_production WHERE sales_production_id = @id;
                SELECT c.conformity_id, " + Columns + @" FROM conformity c WHERE c.sales_production_id = @id ORDER BY c.conformity_date, c.conformity_id;",
                "id", salesProductionID);
        }

        public void InsertConformity(Conformity conformity, ILoginUser loginUser)
        {
            // Values supplies the ten shared pairs and the four identity pairs are added here, so
            // SalesProduction, its SalesOrder, Product and Customer must all be non-null.
            ExecuteNonQuery(@"INSERT INTO conformity (sales_production_id, sales_order_id, product_id, customer_id, occurrence_type_id, conformity_date,
                qty, price, defective_type_id, defective_reason_id, result, disposal_record_id, worker_name, created_by, modified_by)
                VALUES (@salesProductionID, @salesOrderID, @productID, @customerID, @occurrenceTypeID, @conformityDate, @qty, @price,
                @defectiveTypeID, @defectiveReasonID, @result, @disposalRecordID, @workerName, @appUserID, @appUserID)",
                Values(conformity, loginUser, "salesProductionID", conformity.SalesProduction.SalesProductionID,
                    "salesOrderID", conformity.SalesProduction.SalesOrder.SalesOrderID, "productID", conformity.Product.ProductID,
                    "customerID", conformity.Customer.CustomerID));
        }

        /// <summary>Keeps the stored sales production, order, product and customer.</summary>
        public void UpdateConformity(Conformity conformity, ILoginUser loginUser)
        {
            ExecuteNonQuery(@"UPDATE conformity SET occurrence_type_id = @occurrenceTypeID, conformity_date = @conformityDate, qty = @qty, price = @price,
                defective_type_id = @defectiveTypeID, defective_reason_id = @defectiveReasonID, result = @result, disposal_record_id = @disposalRecordID,
                worker_name = @workerName, modified_by = @appUserID, modified_date = now() WHERE conformity_id = @id",
                Values(conformity, loginUser, "id", conformity.ConformityID));
        }

        /// <summary>The pairs of the values that insert and update write, then the pairs of more.</summary>
        private static object[] Values(Conformity conformity, ILoginUser loginUser, params object[] more)
        {
            // Ten pairs make 20 elements, then more is appended: update adds one pair for 22
            // elements, insert four pairs for 28. DisposalRecord is optional and passes null when
            // absent, while OccurrenceType, DefectiveType and DefectiveReason are dereferenced
            // directly and must be set. The defective type sends a CodeTypeID, not a CodeID.
            return new object[] { "occurrenceTypeID", conformity.OccurrenceType.CodeID, "conformityDate", conformity.ConformityDate, "qty", conformity.Qty,
                "price", conformity.Price, "defectiveTypeID", conformity.DefectiveType.CodeTypeID, "defectiveReasonID", conformity.DefectiveReason.CodeID,
                "result", conformity.Result, "disposalRecordID", conformity.DisposalRecord?.CodeID, "workerName", conformity.WorkerName,
                "appUserID", loginUser.AppUserID }.Concat(more).ToArray();
        }

        public void DeleteConformity(int conformityID)
        {
            // Hard delete by key; no flag is set.
            ExecuteNonQuery("DELETE FROM conformity WHERE conformity_id = @id", "id", conformityID);
        }

        /// <summary>
        /// Table 0: one page (1-based) of the conformities dated fromConformityDate to toConformityDate that match the filters (a null
        /// filter or an empty text matches all), sorted by the one sort flag set (true descending, false ascending);
        /// table 1: total_row_count (all conformities) and filtered_row_count.
        /// </summary>
        public DataSet GetConformityRecord(uint pageNumber, uint pageRowCount, DateTime fromConformityDate, DateTime toConformityDate, string salesOrderNumber,
            Code occurrenceType, Customer customer, Product product, CodeType defectiveType, Code defectiveReason, Code disposalRecord, string workerName,
            bool? sortConformityDate, bool? sortOccurrenceType, bool? sortCustomer, bool? sortProductName, bool? sortProductNumber,
            bool? sortDefectiveType, bool? sortDefectiveReason, bool? sortDisposalRecord, ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            // Shared FROM and WHERE text. The LEFT JOINs keep conformities whose order, customer,
            // product or codes are missing, and they supply the sort columns. The date test covers
            // whole days: date + 1 moves the upper bound to the next midnight, so a toDate on day
            // 5 keeps rows from any time on day 5 but none from day 6. Each filter is skipped when
            // its value is null or, for the texts, empty; the casts give a null parameter a type.
            const string filter = @"FROM conformity c
                LEFT JOIN sales_order so ON so.sales_order_id = c.sales_order_id
                LEFT JOIN customer cu ON cu.customer_id = c.customer_id
                LEFT JOIN product p ON p.product_id = c.product_id
                LEFT JOIN code oc ON oc.code_id = c.occurrence_type_id
                LEFT JOIN code_type dt ON dt.code_type_id = c.defective_type_id
                LEFT JOIN code dr ON dr.code_id = c.defective_reason_id
                LEFT JOIN code dp ON dp.code_id = c.disposal_record_id
                WHERE c.conformity_date >= @fromDate::date AND c.conformity_date < @toDate::date + 1
                AND (coalesce(@salesOrderNumber::text, '') = '' OR so.sales_order_number ILIKE '%' || @salesOrderNumber::text || '%')
                AND (@occurrenceTypeID::int IS NULL OR c.occurrence_type_id = @occurrenceTypeID::int)
                AND (@customerID::int IS NULL OR c.customer_id = @customerID::int)
                AND (@productID::int IS NULL OR c.product_id = @productID::int)
                AND (@defectiveTypeID::int IS NULL OR c.defective_type_id = @defectiveTypeID::int)
                AND (@defectiveReasonID::int IS NULL OR c.defective_reason_id = @defectiveReasonID::int)
                AND (@disposalRecordID::int IS NULL OR c.disposal_record_id = @disposalRecordID::int)
                AND (coalesce(@workerName::text, '') = '' OR c.worker_name ILIKE '%' || @workerName::text || '%')";
            // Each non-null flag adds its column in this fixed order, not in the order the flags
            // are passed. For example, sortCustomer true and sortProductName false give
            // "cu.customer_name DESC, p.product_name, " before the final key.
            var sorts = new (bool? Sort, string Column)[] { (sortConformityDate, "c.conformity_date"), (sortOccurrenceType, "oc.code_name"),
                (sortCustomer, "cu.customer_name"), (sortProductName, "p.product_name"), (sortProductNumber, "p.product_number"),
                (sortDefectiveType, "dt.code_type_name"), (sortDefectiveReason, "dr.code_name"), (sortDisposalRecord, "dp.code_name") };
            string orderBy = "";
            // Every added column ends in a comma, which the trailing c.conformity_id completes;
            // with no flag set, the order is just c.conformity_id.
            foreach (var s in sorts)
                if (s.Sort != null)
                    orderBy += s.Column + (s.Sort.Value ? " DESC, " : ", ");
            // c.conformity_id ends every ORDER BY, so the order is unique and pages neither repeat
            // nor skip rows with equal sort values. "FROM conformity" carries no filter, matching
            // the total over all conformities. The nulls from ?. turn off their filters.
            return GetDataSet(SqlParts.Page("c.product_id, p.product_number, p.product_name, c.sales_order_id, c.customer_id, " + Columns, filter,
                orderBy + "c.conformity_id", "FROM conformity"), SqlParts.PageParameters(pageNumber, pageRowCount,
                "fromDate", fromConformityDate, "toDate", toConformityDate, "salesOrderNumber", salesOrderNumber,
                "occurrenceTypeID", occurrenceType?.CodeID, "customerID", customer?.CustomerID, "productID", product?.ProductID,
                "defectiveTypeID", defectiveType?.CodeTypeID, "defectiveReasonID", defectiveReason?.CodeID, "disposalRecordID", disposalRecord?.CodeID,
                "workerName", workerName));
        }
    }
}
