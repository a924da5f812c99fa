/*
 * Reads and writes a product's routing at three levels: steps in product_manufacturing_process,
 * and for each step its attribute rows and BOM consumption rows. Reads return DataSets whose
 * tables come in a fixed order built by Steps and StepTables, so callers find each table by
 * position. Each later table is limited by subqueries to rows reached from the selected steps.
 * Step and step attribute inserts go through upsert statements built once from column arrays,
 * while updates, deletes and consumption inserts are written out in full. Deleting a step removes
 * its attribute and consumption rows in the same command.
 */
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    /// <summary>A product's routing: its steps (one per manufacturing process), their attributes and consumption rows.</summary>
    public class ProductManufacturingProcessDAL : DataAccess, IProductManufacturingProcessDAL
    {
        /// <summary>
        /// Columns shared by every process table. A null sort_order comes back as 0, and
        /// GetYKProductManufacturingProcesses orders by this output column. Such processes
        /// therefore sort among those of order 0 instead of after all others.
        /// </summary>
        private const string Process = @"m.manufacturing_process_id, m.manufacturing_process_name, m.manufacturing_process_description, m.process_type_id,
            coalesce(m.sort_order, 0) AS sort_order, m.modified_date";
        // A step is one per product and process, a step attribute one per step and sub code type: their inserts write that row.
        private static readonly string[] StepColumns = { "unit_production_qty", "unit_production_uom_id", "is_last_process", "process_order", "special_notes",
            "quality_check_list_id" };
        /// <summary>
        /// StepColumns supplies both the statement's column list and the order in which
        /// InsertProductManufacturingProcess binds its values.
        /// </summary>
        private static readonly string StepSql = SqlParts.Upsert("product_manufacturing_process", "product_manufacturing_process_id",
            "product_id, manufacturing_process_id", StepColumns, false);
        /// <summary>
        /// Per step and sub code type, the attribute can hold a code value id, a free text value,
        /// or both, since both arguments are nullable.
        /// </summary>
        private static readonly string[] AttributeColumns = { "process_attribute_value_id", "process_attribute_text_value" };
        /// <summary>
        /// InsertProductManufacturingProcessAttribute binds its two values in the order of
        /// AttributeColumns: value id first, then text.
        /// </summary>
        private static readonly string AttributeSql = SqlParts.Upsert("product_manufacturing_process_attribute", "product_manufacturing_process_attribute_id",
            "product_manufacturing_process_id, sub_code_type_id", AttributeColumns, false);

        /// <summary>The steps that match where (on s).</summary>
        private static string Steps(string where)
        {
            // Steps come in process_order, and the id breaks ties so steps with the same order
            // keep a stable sequence. where is spliced in as SQL text, so it may use only the
            // alias s and the @id parameter that callers bind.
            return @"SELECT s.product_manufacturing_process_id, s.manufacturing_process_id, s.process_order, s.unit_production_qty, s.unit_production_uom_id,
                s.is_last_process, s.special_notes, s.quality_check_list_id FROM product_manufacturing_process s WHERE " + where + @"
                ORDER BY s.process_order, s.product_manufacturing_process_id;";
        }

        /// <summary>Tables 0-5 for the steps that match where (on s): steps, processes, process attributes, step attributes, consumption rows, consumed products.</summary>
        private static string StepTables(string where)
        {
            // steps is the FROM ... WHERE reused inside every later subquery. This limits each
            // table to rows reached from the selected steps and lets the single @id parameter
            // serve all of them.
            string steps = "FROM product_manufacturing_process s WHERE " + where;
            // consumption is reused for both the consumption rows and their products, so table 5
            // holds just the products that some selected step consumes.
            string consumption = "FROM production_bom_consumption b WHERE b.product_manufacturing_process_id IN (SELECT s.product_manufacturing_process_id " + steps + ")";
            // Table 2 comes from the attributes defined for the steps' processes, and table 3 from
            // the rows stored per step, so the two tables can differ in row count. The filter text
            // is repeated in every statement rather than stored in a temporary table.
            return Steps(where) + @"
                SELECT " + Process + " FROM manufacturing_process m WHERE m.manufacturing_process_id IN (SELECT s.manufacturing_process_id " + steps + @");
                SELECT a.manufacturing_process_attribute_id, a.manufacturing_process_id FROM manufacturing_process_attribute a
                    WHERE a.manufacturing_process_id IN (SELECT s.manufacturing_process_id " + steps + @") ORDER BY a.sort_order, a.manufacturing_process_attribute_id;
                SELECT a.product_manufacturing_process_attribute_id, a.product_manufacturing_process_id, a.sub_code_type_id, a.process_attribute_value_id,
                    a.process_attribute_text_value FROM product_manufacturing_process_attribute a
                    WHERE a.product_manufacturing_process_id IN (SELECT s.product_manufacturing_process_id " + steps + @")
                    ORDER BY a.product_manufacturing_process_attribute_id;
                SELECT b.production_bom_consumption_id, b.product_manufacturing_process_id, b.bom_type_id, b.product_id, b.qty " + consumption + @"
                    ORDER BY b.production_bom_consumption_id;
                SELECT " + SqlParts.Product + " FROM product p WHERE p.product_id IN (SELECT b.product_id " + consumption + ");";
        }

        /// <summary>
        /// Returns tables 0-5 of StepTables for all of the product's steps. Table 6 adds the check
        /// lists named by those steps, and table 7 adds the points of those lists, each point row
        /// carrying its list id.
        /// </summary>
        public DataSet GetProductManufacturingProcesses(int productID)
        {
            // lists selects table 6 and, through SELECT l.quality_check_list_id, also limits table
            // 7, so points come back only for lists present in table 6. A step with a null
            // quality_check_list_id adds no list, because IN never matches null.
            const string lists = "FROM quality_check_list l WHERE l.quality_check_list_id IN (SELECT s.quality_check_list_id FROM product_manufacturing_process s WHERE s.product_id = @id)";
            // Points are ordered by list and then by name, with the point id breaking ties between
            // points of equal name.
            return GetDataSet(StepTables("s.product_id = @id") + @"
                SELECT " + SqlParts.QualityCheckList + " " + lists + @";
                SELECT m.quality_check_list_id, " + SqlParts.QualityCheckPoint + @"
                    FROM quality_check_list_point m JOIN quality_check_point p ON p.quality_check_point_id = m.quality_check_point_id
                    WHERE m.quality_check_list_id IN (SELECT l.quality_check_list_id " + lists + @")
                    ORDER BY m.quality_check_list_id, p.quality_check_point_name, p.quality_check_point_id;",
                "id", productID);
        }

        public DataSet GetProductManufacturingProcessByID(int productManufacturingProcessID)
        {
            // Same tables 0-5 as GetProductManufacturingProcesses, for one step only, without the
            // check list tables.
            return GetDataSet(StepTables("s.product_manufacturing_process_id = @id"), "id", productManufacturingProcessID);
        }

        public DataTable GetProductionBOMConsumptionByProductID(int productID)
        {
            // Returns one row per consumption row across all of the product's steps, in routing
            // order, with no grouping. A product consumed at two steps therefore appears twice,
            // with separate quantities. inventory_controlled belongs to the consumed product, not
            // to the routed one.
            return GetDataTable(@"SELECT b.product_id, p.inventory_controlled, b.qty FROM production_bom_consumption b
                JOIN product_manufacturing_process s ON s.product_manufacturing_process_id = b.product_manufacturing_process_id
                JOIN product p ON p.product_id = b.product_id
                WHERE s.product_id = @id ORDER BY s.process_order, b.production_bom_consumption_id", "id", productID);
        }

        /// <summary>
        /// Returns three tables: the product's steps, the processes available for choosing a step,
        /// and the steps' check lists.
        /// </summary>
        public DataSet GetYKProductManufacturingProcesses(int productID)
        {
            // Every process that is not deleted is listed, plus any deleted process still used by
            // one of the product's steps, so each step can still find its process row.
            return GetDataSet(Steps("s.product_id = @id") + @"
                SELECT " + Process + @" FROM manufacturing_process m WHERE NOT m.deleted_flag
                    OR m.manufacturing_process_id IN (SELECT s.manufacturing_process_id FROM product_manufacturing_process s WHERE s.product_id = @id)
                    ORDER BY sort_order, m.manufacturing_process_name, m.manufacturing_process_id;
                SELECT " + SqlParts.QualityCheckList + @" FROM quality_check_list l
                    WHERE l.quality_check_list_id IN (SELECT s.quality_check_list_id FROM product_manufacturing_process s WHERE s.product_id = @id);",
                "id", productID);
        }

        public int InsertProductManufacturingProcess(int manufacturingProcessID, int productID, double? unitProductionQty, int? unitProductionUOMID, bool isLastProcess,
            int processOrder, string specialNotes, int? qualityCheckListID, int appUserID)
        {
            // Values are bound by their position in StepColumns: quantity, unit, last-process
            // flag, order, notes, check list.
            return (int)ExecuteScalar(StepSql, SqlParts.Parameters(StepColumns,
                new object[] { unitProductionQty, unitProductionUOMID, isLastProcess, processOrder, specialNotes, qualityCheckListID },
                "product_id", productID, "manufacturing_process_id", manufacturingProcessID, "app_user_id", appUserID));
        }

        public void UpdateProductManufacturingProcess(int productManufacturingProcessID, int manufacturingProcessID, int productID, double? unitProductionQty,
            int? unitProductionUOMID, bool isLastProcess, int processOrder, string specialNotes, int? qualityCheckListID, int appUserID)
        {
            // Overwrites every listed column from the arguments, including product_id and
            // manufacturing_process_id. A null qualityCheckListID or specialNotes therefore clears
            // the stored value.
            ExecuteNonQuery(@"UPDATE product_manufacturing_process SET manufacturing_process_id = @manufacturingProcessID, product_id = @productID,
                    unit_production_qty = @unitProductionQty, unit_production_uom_id = @unitProductionUOMID, is_last_process = @isLastProcess,
                    process_order = @processOrder, special_notes = @specialNotes, quality_check_list_id = @qualityCheckListID, modified_by = @appUserID,
                    modified_date = now()
                WHERE product_manufacturing_process_id = @id",
                "id", productManufacturingProcessID, "manufacturingProcessID", manufacturingProcessID, "productID", productID,
                "unitProductionQty", unitProductionQty, "unitProductionUOMID", unitProductionUOMID, "isLastProcess", isLastProcess,
                "processOrder", processOrder, "specialNotes", specialNotes, "qualityCheckListID", qualityCheckListID, "appUserID", appUserID);
        }

        public void DeleteProductManufacturingProcess(int productManufacturingProcessID, int appUserID)
        {
            // The step's attribute and consumption rows are deleted before the step itself, so
            // none is left referring to its id. Afterwards, orders for this product and process
            // find no list through StepList in ProductionOrderDAL and drop out of the
            // in-production inspection page.
            ExecuteNonQuery(@"DELETE FROM product_manufacturing_process_attribute WHERE product_manufacturing_process_id = @id;
                DELETE FROM production_bom_consumption WHERE product_manufacturing_process_id = @id;
                DELETE FROM product_manufacturing_process WHERE product_manufacturing_process_id = @id;", "id", productManufacturingProcessID);
        }

        public int InsertProductManufacturingProcessAttribute(int productManufacturingProcessID, int subCodeTypeID, int? processAttributeValueID,
            string processAttributeTextValue, int appUserID)
        {
            // Returns the id of the row for this step and sub code type.
            return (int)ExecuteScalar(AttributeSql, SqlParts.Parameters(AttributeColumns, new object[] { processAttributeValueID, processAttributeTextValue },
                "product_manufacturing_process_id", productManufacturingProcessID, "sub_code_type_id", subCodeTypeID, "app_user_id", appUserID));
        }

        public void UpdateProductManufacturingProcessAttribute(int productManufacturingProcessAttributeID, int productManufacturingProcessID, int subCodeTypeID,
            int? processAttributeValueID, string processAttributeTextValue, int appUserID)
        {
            // Can move an attribute to another step or sub code type. Both values are replaced, so
            // a null argument clears that column.
            ExecuteNonQuery(@"UPDATE product_manufacturing_process_attribute SET product_manufacturing_process_id = @stepID, sub_code_type_id = @subCodeTypeID,
                    process_attribute_value_id = @valueID, process_attribute_text_value = @textValue, modified_by = @appUserID, modified_date = now()
                WHERE product_manufacturing_process_attribute_id = @id",
                "id", productManufacturingProcessAttributeID, "stepID", productManufacturingProcessID, "subCodeTypeID", subCodeTypeID,
                "valueID", processAttributeValueID, "textValue", processAttributeTextValue, "appUserID", appUserID);
        }

        public void DeleteProductManufacturingProcessAttribute(int productManufacturingProcessAttributeID, int appUserID)
        {
            // Removes only this attribute row. The step and its other attributes stay.
            ExecuteNonQuery("DELETE FROM product_manufacturing_process_attribute WHERE product_manufacturing_process_attribute_id = @id",
                "id", productManufacturingProcessAttributeID);
        }

        public int InsertProductionBOMConsumption(int productManufacturingProcessID, int bomTypeID, int productID, double qty, int appUserID)
        {
            // A plain insert with no conflict target, so one step can consume the same product
            // twice as two separate rows. created_by and modified_by both take the user id.
            return (int)ExecuteScalar(@"INSERT INTO production_bom_consumption (product_manufacturing_process_id, bom_type_id, product_id, qty, created_by, modified_by)
                VALUES (@stepID, @bomTypeID, @productID, @qty, @appUserID, @appUserID) RETURNING production_bom_consumption_id",
                "stepID", productManufacturingProcessID, "bomTypeID", bomTypeID, "productID", productID, "qty", qty, "appUserID", appUserID);
        }

        public void UpdateProductionBOMConsumption(int productionBOMConsumptionID, int productManufacturingProcessID, int bomTypeID, int productID, double qty, int appUserID)
        {
            // Replaces the step, BOM type, product and quantity of one consumption row, so it can
            // also move the row to another step.
            ExecuteNonQuery(@"UPDATE production_bom_consumption SET product_manufacturing_process_id = @stepID, bom_type_id = @bomTypeID, product_id = @productID,
                    qty = @qty, modified_by = @appUserID, modified_date = now()
                WHERE production_bom_consumption_id = @id",
                "id", productionBOMConsumptionID, "stepID", productManufacturingProcessID, "bomTypeID", bomTypeID, "productID", productID, "qty", qty,
                "appUserID", appUserID);
        }

        public void DeleteProductionBOMConsumption(int productionBOMConsumptionID, int appUserID)
        {
            // Removes one consumption row, which then no longer appears in
            // GetProductionBOMConsumptionByProductID or in table 4 of the step reads.
            ExecuteNonQuery("DELETE FROM production_bom_consumption WHERE production_bom_consumption_id = @id", "id", productionBOMConsumptionID);
        }
    }
}
