/*
 * Reads and writes production requests for the production screens, building each query from the
 * SqlParts column lists and the Produced subquery and running it through the DataAccess helpers.
 * The two list reads return a page table followed by counts and the sales orders, customers and
 * products of that page, each derived by rerunning the same page query, so the extra tables match
 * the page. Attribute reads prefer the request's own row and fall back to the product-level row,
 * and both insert and update of attributes run one upsert per kind keyed by sales_production_id.
 * Each call uses its own connection, so writes that must succeed together need an ambient
 * transaction.
 */
using System;
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    /// <summary>
    /// Production requests (sales_production) with their sales lines, orders, customers, products and attributes. A request's
    /// qty_produced is the qty of its last-process production orders whose status is Completed; a sales line's qty_requested
    /// and qty_produced sum those of its requests.
    /// </summary>
    public class SalesProductionDAL : DataAccess, ISalesProductionDAL
    {
        /// <summary>
        /// Correlated on the alias sp, so every query that embeds it must name sales_production sp.
        /// sum gives NULL, not 0, when no Completed last-process order exists; with completed
        /// last-process orders of 40 and 60 and a third still running, qty_produced is 100. Deleted
        /// orders and orders of earlier processes never count.
        /// </summary>
        private const string Produced = @"(SELECT sum(po.qty) FROM production_order po JOIN code s ON s.code_id = po.production_order_status_id
            WHERE po.sales_production_id = sp.sales_production_id AND po.is_last_process AND NOT po.deleted_flag AND s.code_name = 'Completed')";
        private const string Request = @"FROM sales_production sp JOIN production_order po ON po.sales_production_id = sp.sales_production_id
            WHERE po.production_order_id = @id";
        /// <summary>
        /// Comma-joined attribute columns in SqlParts order, the same order the upserts bind, so a
        /// row read here lines up with the values written.
        /// </summary>
        private static readonly string ProductAttributes = string.Join(", ", SqlParts.ProductAttribute);
        private static readonly string ProcessAttributes = string.Join(", ", SqlParts.ProcessAttribute);
        // Null texts are stored as '', as in the product-level copy, so that an unchanged request compares equal to it.
        private static readonly string ProductAttributeSql = SqlParts.Upsert("production_product_attribute", "production_product_attribute_id",
            "sales_production_id", SqlParts.ProductAttribute, true);
        /// <summary>
        /// Built with emptyText false, so process attribute values are bound exactly as given and a
        /// null stays NULL.
        /// </summary>
        private static readonly string ProcessAttributeSql = SqlParts.Upsert("production_process_attribute", "production_process_attribute_id",
            "sales_production_id", SqlParts.ProcessAttribute, false);

        /// <summary>Tables 1-4 of a page: the counts, then the sales orders, customers and products of the page's rows.</summary>
        private static string PageTables(string page, string table)
        {
            // Both count arguments are the bare table, so total_row_count and filtered_row_count
            // are equal. The page query is embedded as derived table x three times and runs again
            // with the same @rowCount and @offset, so each related table holds only the orders,
            // customers and products of the page's rows, each once even when several rows share
            // them. The caller's page must expose sales_order_id and product_id.
            return SqlParts.Counts("FROM " + table, "FROM " + table) + @"
                SELECT " + SqlParts.SalesOrder + " FROM sales_order o WHERE o.sales_order_id IN (SELECT x.sales_order_id FROM (" + page + @") x);
                SELECT " + SqlParts.Customer + " FROM customer c WHERE c.customer_id IN (SELECT o.customer_id FROM sales_order o WHERE o.sales_order_id IN (SELECT x.sales_order_id FROM (" + page + @") x));
                SELECT " + SqlParts.Product + " FROM product p WHERE p.product_id IN (SELECT x.product_id FROM (" + page + ") x);";
        }

        /// <summary>One page (1-based) of all sales lines, newest orders first.</summary>
        public DataSet GetSalesLineListByPage(uint pageNumber, uint pageRowCount)
        {
            // qty_requested and qty_produced are NULL for a line with no requests or nothing
            // produced, since sum over no rows is NULL. Sorting by ordered date, then order id,
            // then line id keeps the lines of one order together and gives a fixed order for
            // paging.
            const string page = @"SELECT l.sales_line_id, l.sales_order_id, l.product_id, l.expected_shipping_date, l.qty,
                (SELECT sum(sp.qty_requested) FROM sales_production sp WHERE sp.sales_line_id = l.sales_line_id) AS qty_requested,
                (SELECT sum(" + Produced + @") FROM sales_production sp WHERE sp.sales_line_id = l.sales_line_id) AS qty_produced
                FROM sales_line l JOIN sales_order o ON o.sales_order_id = l.sales_order_id
                ORDER BY o.ordered_date DESC, o.sales_order_id DESC, l.sales_line_id LIMIT @rowCount OFFSET @offset";
            // Table 0 is the page and tables 1-4 come from PageTables. pageNumber is 1-based: page
            // 3 of 20 rows binds offset 40, and page 1 binds 0.
            return GetDataSet(page + ";" + PageTables(page, "sales_line"), SqlParts.PageParameters(pageNumber, pageRowCount));
        }

        /// <summary>One page (1-based) of all production requests, newest first.</summary>
        public DataSet GetSalesProductionListByPage(uint pageNumber, uint pageRowCount)
        {
            // customer_id comes from the request's sales order; ties on created_date are broken by
            // the descending id so the paging order is fixed.
            const string page = @"SELECT sp.sales_production_id, sp.sales_order_id, o.customer_id, sp.product_id, sp.due_date, sp.qty_requested,
                " + Produced + @" AS qty_produced FROM sales_production sp JOIN sales_order o ON o.sales_order_id = sp.sales_order_id
                ORDER BY sp.created_date DESC, sp.sales_production_id DESC LIMIT @rowCount OFFSET @offset";
            return GetDataSet(page + ";" + PageTables(page, "sales_production"), SqlParts.PageParameters(pageNumber, pageRowCount));
        }

        /// <summary>Table 0: the line's requests, newest first; 1: the line's sales order.</summary>
        public DataSet GetSalesProductionListBySalesLine(int salesLineID)
        {
            // The line's requests are found by sales_line_id alone; table 1 reaches the order
            // through the sales line, so it is empty for an unknown line.
            return GetDataSet(@"SELECT sp.sales_production_id, sp.sales_order_id, sp.due_date, sp.qty_requested, " + Produced + @" AS qty_produced,
                    sp.production_status_id, sp.created_date FROM sales_production sp WHERE sp.sales_line_id = @id
                    ORDER BY sp.created_date DESC, sp.sales_production_id DESC;
                SELECT " + SqlParts.SalesOrder + " FROM sales_order o WHERE o.sales_order_id IN (SELECT l.sales_order_id FROM sales_line l WHERE l.sales_line_id = @id);",
                "id", salesLineID);
        }

        /// <summary>
        /// Table 0: the request's product attribute; without one (a new request), the product's current product-level attribute
        /// with production_product_attribute_id 0. Table 1: all vendors.
        /// </summary>
        public DataSet GetProductionProductAttributeByProductID(int? salesProductionID, int productID)
        {
            // Rows of the request carry source 0 and the product-level rows carry source 1 with id
            // 0, so ORDER BY source picks the request's row whenever one exists, and modified_date
            // DESC picks the newest row within a source. A null salesProductionID compares as NULL
            // and matches nothing, so a new request gets the product-level row; with neither row,
            // table 0 is empty. SqlParts.Vendors follows as table 1.
            return GetDataSet(@"SELECT * FROM (SELECT production_product_attribute_id, 0 AS source, modified_date, " + ProductAttributes + @"
                    FROM production_product_attribute WHERE sales_production_id = @salesProductionID
                    UNION ALL SELECT 0, 1, modified_date, " + ProductAttributes + @" FROM product_product_attribute WHERE product_id = @productID) a
                    ORDER BY source, modified_date DESC LIMIT 1;" + SqlParts.Vendors,
                "salesProductionID", salesProductionID, "productID", productID);
        }

        /// <summary>As GetProductionProductAttributeByProductID, for the process attribute; table 1: all wood patterns.</summary>
        public DataSet GetProductionProcessAttributeByProductID(int? salesProductionID, int productID)
        {
            // Same fallback as for the product attribute; table 1 lists the wood patterns by code,
            // then id.
            return GetDataSet(@"SELECT * FROM (SELECT production_process_attribute_id, 0 AS source, modified_date, " + ProcessAttributes + @"
                    FROM production_process_attribute WHERE sales_production_id = @salesProductionID
                    UNION ALL SELECT 0, 1, modified_date, " + ProcessAttributes + @" FROM product_process_attribute WHERE product_id = @productID) a
                    ORDER BY source, modified_date DESC LIMIT 1;
                SELECT " + SqlParts.WoodPattern + " FROM wood_pattern w ORDER BY w.wood_pattern_code, w.wood_pattern_id;",
                "salesProductionID", salesProductionID, "productID", productID);
        }

        /// <summary>
        /// Ten tables: 0 the request, 1 its sales order, 2 the customer, 3 the product, 4 the sales
        /// line, 5 the product attribute, 6 all vendors, 7 the process attribute, 8 the wood
        /// pattern and 9 the equipment code of the production order. Tables 5 and 7 hold only the
        /// request's own attribute rows, with no product-level fallback.
        /// </summary>
        public DataSet GetSalesProductionByProductionOrderID(int productionOrderID)
        {
            // Each follow-up table resolves the request again through Request as a scalar
            // subquery, so an unknown production order leaves every table empty except the
            // vendors.
            return GetDataSet(@"SELECT sp.sales_production_id, sp.due_date, sp.qty_requested, " + Produced + @" AS qty_produced, sp.production_status_id,
                    sp.created_date " + Request + @";
                SELECT " + SqlParts.SalesOrder + " FROM sales_order o WHERE o.sales_order_id = (SELECT sp.sales_order_id " + Request + @");
                SELECT " + SqlParts.Customer + @" FROM customer c WHERE c.customer_id =
                    (SELECT o.customer_id FROM sales_order o WHERE o.sales_order_id = (SELECT sp.sales_order_id " + Request + @"));
                SELECT " + SqlParts.Product + " FROM product p WHERE p.product_id = (SELECT sp.product_id " + Request + @");
                SELECT l.sales_line_id, l.expected_shipping_date, l.qty FROM sales_line l WHERE l.sales_line_id = (SELECT sp.sales_line_id " + Request + @");
                SELECT " + ProductAttributes + " FROM production_product_attribute WHERE sales_production_id = (SELECT sp.sales_production_id " + Request + ");"
                + SqlParts.Vendors + @"
                SELECT " + ProcessAttributes + " FROM production_process_attribute WHERE sales_production_id = (SELECT sp.sales_production_id " + Request + @");
                SELECT " + SqlParts.WoodPattern + @" FROM wood_pattern w JOIN production_order po ON po.wood_pattern_id = w.wood_pattern_id
                    WHERE po.production_order_id = @id;
                SELECT e.equipment_code FROM equipment e JOIN production_order po ON po.equipment_id = e.equipment_id WHERE po.production_order_id = @id;",
                "id", productionOrderID);
        }

        /// <summary>
        /// Requests due from fromDueDate to toDueDate (whole days); a productID or customerID of 0 and an empty salesOrderNumber
        /// (matched as a part of the order number) filter nothing.
        /// </summary>
        public DataTable GetSalesProductions(int productID, int customerID, string salesOrderNumber, DateTime fromDueDate, DateTime toDueDate)
        {
            // A zero productID or customerID switches its test off. A null or empty
            // salesOrderNumber becomes '%%', which also matches orders whose number is null; ILIKE
            // ignores case, and a % or _ in the text acts as a wildcard. The dates are cut to
            // whole days and the upper bound is the day after toDueDate, exclusive, so a toDueDate
            // with any time of day still includes every request due that day.
            return GetDataTable(@"SELECT sp.sales_production_id, sp.sales_order_id, sp.sales_line_id, sp.due_date, sp.qty_requested, " + Produced + @" AS qty_produced
                FROM sales_production sp JOIN sales_order o ON o.sales_order_id = sp.sales_order_id
                WHERE (@productID = 0 OR sp.product_id = @productID) AND (@customerID = 0 OR o.customer_id = @customerID)
                    AND coalesce(o.sales_order_number, '') ILIKE '%' || coalesce(@salesOrderNumber::text, '') || '%'
                    AND sp.due_date >= @fromDueDate::date AND sp.due_date < @toDueDate::date + 1
                ORDER BY sp.due_date, sp.sales_production_id",
                "productID", productID, "customerID", customerID, "salesOrderNumber", salesOrderNumber, "fromDueDate", fromDueDate, "toDueDate", toDueDate);
        }

        /// <summary>A null status stores the ProductionStatus code New.</summary>
        public int InsertSalesProduction(int salesOrderID, int salesLineID, int productID, double? qtyRequested, DateTime? dueDate, int? productionStatusID, int appUserID)
        {
            // coalesce falls back to the id of the code New of type ProductionStatus, and the
            // ::int cast gives a null parameter a type; if that code is missing, the status is
            // NULL. RETURNING hands the new id to ExecuteScalar, and the user is stored as both
            // creator and modifier.
            return (int)ExecuteScalar(@"INSERT INTO sales_production (sales_order_id, sales_line_id, product_id, qty_requested, due_date, production_status_id,
                    created_by, modified_by)
                VALUES (@salesOrderID, @salesLineID, @productID, @qtyRequested, @dueDate, coalesce(@productionStatusID::int, (SELECT c.code_id FROM code c
                    JOIN code_type t ON t.code_type_id = c.code_type_id WHERE t.code_type_name = 'ProductionStatus' AND c.code_name = 'New')),
                    @appUserID, @appUserID)
                RETURNING sales_production_id",
                "salesOrderID", salesOrderID, "salesLineID", salesLineID, "productID", productID, "qtyRequested", qtyRequested, "dueDate", dueDate,
                "productionStatusID", productionStatusID, "appUserID", appUserID);
        }

        /// <summary>A null status keeps the stored one.</summary>
        public void UpdateSalesProduction(int? salesProductionID, int salesOrderID, int salesLineID, int productID, double? qtyRequested, DateTime? dueDate,
            int? productionStatusID, int appUserID)
        {
            // Every other column is overwritten, so a null qtyRequested or dueDate clears the
            // stored value. A null salesProductionID matches no row and changes nothing without an
            // error.
            ExecuteNonQuery(@"UPDATE sales_production SET sales_order_id = @salesOrderID, sales_line_id = @salesLineID, product_id = @productID,
                qty_requested = @qtyRequested, due_date = @dueDate, production_status_id = coalesce(@productionStatusID::int, production_status_id),
                modified_by = @appUserID, modified_date = now() WHERE sales_production_id = @id",
                "id", salesProductionID, "salesOrderID", salesOrderID, "salesLineID", salesLineID, "productID", productID, "qtyRequested", qtyRequested,
                "dueDate", dueDate, "productionStatusID", productionStatusID, "appUserID", appUserID);
        }

        // A request has one attribute row of each kind: insert and update both write the request's row (by
        // sales_production_id), so a repeated insert or an update with the id 0 still reaches it.

        private static int Write(string sql, string[] columns, int? salesProductionID, int appUserID, params object[] values)
        {
            // Parameters pairs columns and values by position, so values must follow the order of
            // the columns array, and since Zip stops at the shorter list the counts must match.
            // The extra names match the @sales_production_id and @app_user_id of Upsert. Returns
            // the id of the row inserted or updated.
            return (int)ExecuteScalar(sql, SqlParts.Parameters(columns, values, "sales_production_id", salesProductionID, "app_user_id", appUserID));
        }

        /// <summary>
        /// Returns the attribute row's id; when the request already has a product attribute row,
        /// that row is updated and its existing id comes back. Null colors, standards and
        /// coatingOthers are stored as ''.
        /// </summary>
        public int InsertProductionProductAttribute(int? salesProductionID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID)
        {
            // 44 values: for each material its nine fields and ten colors, then the six trailing
            // fields; materialNColorCMYK fills the materialN_cmyk column.
            return Write(ProductAttributeSql, SqlParts.ProductAttribute, salesProductionID, appUserID,
                material1TypeID, material1BacksheetTypeID, material1AdhesiveTypeID, material1VendorID, material1Width, material1Height,
                material1NumberOfColors, material1MaterialWidth, material1ColorCMYK, material1Color1, material1Color2, material1Color3,
                material1Color4, material1Color5, material1Color6, material1Color7, material1Color8, material1Color9, material1Color10,
                material2TypeID, material2BacksheetTypeID, material2AdhesiveTypeID, material2VendorID, material2Width, material2Height,
                material2NumberOfColors, material2MaterialWidth, material2ColorCMYK, material2Color1, material2Color2, material2Color3,
                material2Color4, material2Color5, material2Color6, material2Color7, material2Color8, material2Color9, material2Color10,
                partialAdhesiveStandard, coatingTypeID, coatingOthers, paperTubeTypeID, foilStandard, numberOfFoil);
        }

        /// <summary>
        /// Runs the same upsert as the insert and drops the returned id, so updating a request that
        /// has no product attribute row yet creates one.
        /// </summary>
        public void UpdateProductionProductAttribute(int productionProductAttributeID, int? salesProductionID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID)
        {
            Write(ProductAttributeSql, SqlParts.ProductAttribute, salesProductionID, appUserID,
                material1TypeID, material1BacksheetTypeID, material1AdhesiveTypeID, material1VendorID, material1Width, material1Height,
                material1NumberOfColors, material1MaterialWidth, material1ColorCMYK, material1Color1, material1Color2, material1Color3,
                material1Color4, material1Color5, material1Color6, material1Color7, material1Color8, material1Color9, material1Color10,
                material2TypeID, material2BacksheetTypeID, material2AdhesiveTypeID, material2VendorID, material2Width, material2Height,
                material2NumberOfColors, material2MaterialWidth, material2ColorCMYK, material2Color1, material2Color2, material2Color3,
                material2Color4, material2Color5, material2Color6, material2Color7, material2Color8, material2Color9, material2Color10,
                partialAdhesiveStandard, coatingTypeID, coatingOthers, paperTubeTypeID, foilStandard, numberOfFoil);
        }

        /// <summary>
        /// 17 values in SqlParts.ProcessAttribute order; returns the id of the request's process
        /// attribute row, new or existing. A null arrangement or backsheetNumbering stays NULL.
        /// </summary>
        public int InsertProductionProcessAttribute(int? salesProductionID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID)
        {
            return Write(ProcessAttributeSql, SqlParts.ProcessAttribute, salesProductionID, appUserID,
                equipmentTypeID, cylinderPhi, cylinderSize1, cylinderSize2, cylinderSize3, scaleDownRate, spaceVertical, spaceHorizontal, rollTypeID,
                cuttingTypeID, printWidth, sheetPerSet, arrangement, backsheetNumbering, engravingTypeID, printingResolutionID, dotDensityID);
        }

        /// <summary>
        /// Same upsert as the insert with the id dropped, so a request without a process attribute
        /// row gets one.
        /// </summary>
        public void UpdateProductionProcessAttribute(int productionProcessAttributeID, int? salesProductionID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID)
        {
            Write(ProcessAttributeSql, SqlParts.ProcessAttribute, salesProductionID, appUserID,
                equipmentTypeID, cylinderPhi, cylinderSize1, cylinderSize2, cylinderSize3, scaleDownRate, spaceVertical, spaceHorizontal, rollTypeID,
                cuttingTypeID, printWidth, sheetPerSet, arrangement, backsheetNumbering, engravingTypeID, printingResolutionID, dotDensityID);
        }
    }
}
