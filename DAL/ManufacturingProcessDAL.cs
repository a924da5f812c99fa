/*
 * Reads and writes manufacturing processes and their two child lists: attribute and quality
 * attribute rows that link a process to extra attributes. The list and detail reads each return
 * several tables in one call, and inserts return the new key via RETURNING. A process is
 * soft-deleted by flag, while child rows are deleted outright, either one by key or all of a
 * process at once. InsertChild and UpdateChild hold the SQL shared by both child tables, built
 * from the table name.
 */
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class ManufacturingProcessDAL : DataAccess, IManufacturingProcessDAL
    {
        /// <summary>
        /// Process columns shared by the list and detail reads; the detail read appends the dates
        /// and deleted_flag.
        /// </summary>
        private const string ProcessColumns = @"p.manufacturing_process_id, p.manufacturing_process_name, p.manufacturing_process_description,
            p.process_type_id, p.color, p.sort_order, p.is_quality_check_required, p.is_optical_inspection_available";
        /// <summary>
        /// Extra attribute columns; each read appends its own last column, either
        /// checkbox_default_value or translation.
        /// </summary>
        private const string ExtraColumns = @"x.extra_attribute_id, x.extra_attribute_name, x.extra_attribute_description, x.extra_attribute_value_type_id,
            x.number_of_lines, x.decimal_position";

        /// <summary>Table 0: the processes found; 1: their attribute rows; 2: the extra attributes.</summary>
        public DataSet GetManufacturingProcesses(string searchText, bool chkDelete)
        {
            // Used twice below, so the attribute rows in table 1 belong to exactly the processes
            // in table 0. A null search matches all names, including null ones via coalesce, and
            // chkDelete true also returns deleted processes.
            const string filter = @"FROM manufacturing_process p
                WHERE coalesce(p.manufacturing_process_name, '') ILIKE '%' || coalesce(@searchText::text, '') || '%' AND (@chkDelete OR NOT p.deleted_flag)";
            // Processes sort by sort_order, then name, then id. Table 2 lists every extra
            // attribute, not only those the found processes use.
            return GetDataSet("SELECT " + ProcessColumns + " " + filter + @" ORDER BY p.sort_order, p.manufacturing_process_name, p.manufacturing_process_id;
                SELECT a.manufacturing_process_attribute_id, a.extra_attribute_id, a.manufacturing_process_id FROM manufacturing_process_attribute a
                    WHERE a.manufacturing_process_id IN (SELECT p.manufacturing_process_id " + filter + @")
                    ORDER BY a.sort_order, a.manufacturing_process_attribute_id;
                SELECT " + ExtraColumns + ", x.checkbox_default_value FROM extra_attribute x ORDER BY x.extra_attribute_id;",
                "searchText", searchText, "chkDelete", chkDelete);
        }

        public DataTable GetExtraAttributes()
        {
            // Every extra attribute with its translation, ordered by id.
            return GetDataTable("SELECT " + ExtraColumns + ", x.translation FROM extra_attribute x ORDER BY x.extra_attribute_id");
        }

        /// <summary>Table 0: the process; 1: its last editor; 2: its attributes; 3: its quality attributes; 4: the extra attributes they use.</summary>
        public DataSet GetManufacturingProcessByID(int manufacturingProcessID)
        {
            // The attribute and quality attribute tables sort by sort_order, with the key breaking
            // ties. UNION removes duplicates, so an extra attribute used by both lists appears
            // once in the last table. The last-editor table comes from an inner join and is empty
            // when modified_by matches no user.
            return GetDataSet("SELECT " + ProcessColumns + @", p.created_date, p.modified_date, p.deleted_flag
                    FROM manufacturing_process p WHERE p.manufacturing_process_id = @id;
                SELECT " + SqlParts.AppUser + @", u.deleted_flag FROM manufacturing_process p JOIN app_user u ON u.app_user_id = p.modified_by
                    WHERE p.manufacturing_process_id = @id;
                SELECT manufacturing_process_attribute_id, extra_attribute_id, sort_order FROM manufacturing_process_attribute
                    WHERE manufacturing_process_id = @id ORDER BY sort_order, manufacturing_process_attribute_id;
                SELECT manufacturing_process_quality_attribute_id, extra_attribute_id, sort_order FROM manufacturing_process_quality_attribute
                    WHERE manufacturing_process_id = @id ORDER BY sort_order, manufacturing_process_quality_attribute_id;
                SELECT " + ExtraColumns + @", x.translation FROM extra_attribute x
                    WHERE x.extra_attribute_id IN (SELECT extra_attribute_id FROM manufacturing_process_attribute WHERE manufacturing_process_id = @id
                        UNION SELECT extra_attribute_id FROM manufacturing_process_quality_attribute WHERE manufacturing_process_id = @id)
                    ORDER BY x.extra_attribute_id;",
                "id", manufacturingProcessID);
        }

        public int InsertManufacturingProcess(string manufacturingProcessName, string manufacturingProcessDescription, int processTypeID, string color,
            int? sortOrder, bool isQualityCheckRequired, bool isOpticalInspectionAvailable, int appUserID)
        {
            // Returns the new manufacturing_process_id. A null sortOrder stores null, and the one
            // user fills both created_by and modified_by.
            return (int)ExecuteScalar(@"INSERT INTO manufacturing_process (manufacturing_process_name, manufacturing_process_description, process_type_id,
                color, sort_order, is_quality_check_required, is_optical_inspection_available, created_by, modified_by)
                VALUES (@name, @description, @processTypeID, @color, @sortOrder, @isQualityCheckRequired, @isOpticalInspectionAvailable, @appUserID, @appUserID)
                RETURNING manufacturing_process_id",
                "name", manufacturingProcessName, "description", manufacturingProcessDescription, "processTypeID", processTypeID, "color", color,
                "sortOrder", sortOrder, "isQualityCheckRequired", isQualityCheckRequired, "isOpticalInspectionAvailable", isOpticalInspectionAvailable,
                "appUserID", appUserID);
        }

        public void UpdateManufacturingProcess(int manufacturingProcessID, string manufacturingProcessName, string manufacturingProcessDescription, int processTypeID,
            string color, int? sortOrder, bool isQualityCheckRequired, bool isOpticalInspectionAvailable, int appUserID)
        {
            // created_by and deleted_flag keep their stored values.
            ExecuteNonQuery(@"UPDATE manufacturing_process SET manufacturing_process_name = @name, manufacturing_process_description = @description,
                process_type_id = @processTypeID, color = @color, sort_order = @sortOrder, is_quality_check_required = @isQualityCheckRequired,
                is_optical_inspection_available = @isOpticalInspectionAvailable, modified_by = @appUserID, modified_date = now()
                WHERE manufacturing_process_id = @id",
                "id", manufacturingProcessID, "name", manufacturingProcessName, "description", manufacturingProcessDescription,
                "processTypeID", processTypeID, "color", color, "sortOrder", sortOrder, "isQualityCheckRequired", isQualityCheckRequired,
                "isOpticalInspectionAvailable", isOpticalInspectionAvailable, "appUserID", appUserID);
        }

        /// <summary>Marks the process deleted; its attribute rows are removed by the two ...ByID deletes.</summary>
        public void DeleteManufacturingProcess(int manufacturingProcessID, int appUserID)
        {
            // Soft delete: the process row stays, marked with who deleted it and when.
            ExecuteNonQuery(@"UPDATE manufacturing_process SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE manufacturing_process_id = @id", "id", manufacturingProcessID, "appUserID", appUserID);
        }

        public int InsertManufacturingProcessAttribute(int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID)
        {
            // Shares its SQL with the quality attribute insert; only the table name differs.
            return InsertChild("manufacturing_process_attribute", manufacturingProcessID, extraAttributeID, sortOrder, appUserID);
        }

        public void UpdateManufacturingProcessAttribute(int manufacturingProcessAttributeID, int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID)
        {
            // Rewrites every field of the row found by its key, so it can also move the row to
            // another process.
            UpdateChild("manufacturing_process_attribute", manufacturingProcessAttributeID, manufacturingProcessID, extraAttributeID, sortOrder, appUserID);
        }

        public void DeleteManufacturingProcessAttribute(int manufacturingProcessAttributeID, int appUserID)
        {
            // Removes one attribute row outright by its key.
            ExecuteNonQuery("DELETE FROM manufacturing_process_attribute WHERE manufacturing_process_attribute_id = @id", "id", manufacturingProcessAttributeID);
        }

        public void DeleteManufacturingProcessAttributesByID(int manufacturingProcessID, int appUserID)
        {
            // Removes every attribute row of the process and leaves its quality attributes.
            ExecuteNonQuery("DELETE FROM manufacturing_process_attribute WHERE manufacturing_process_id = @id", "id", manufacturingProcessID);
        }

        public int InsertManufacturingProcessQualityAttribute(int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID)
        {
            // Same SQL as the attribute insert, run against the quality attribute table.
            return InsertChild("manufacturing_process_quality_attribute", manufacturingProcessID, extraAttributeID, sortOrder, appUserID);
        }

        public void UpdateManufacturingProcessQualityAttribute(int manufacturingProcessQualityAttributeID, int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID)
        {
            // Same SQL as the attribute update, run against the quality attribute table.
            UpdateChild("manufacturing_process_quality_attribute", manufacturingProcessQualityAttributeID, manufacturingProcessID, extraAttributeID, sortOrder, appUserID);
        }

        public void DeleteManufacturingProcessQualityAttribute(int manufacturingProcessQualityAttributeID, int appUserID)
        {
            // Removes one quality attribute row outright.
            ExecuteNonQuery("DELETE FROM manufacturing_process_quality_attribute WHERE manufacturing_process_quality_attribute_id = @id",
                "id", manufacturingProcessQualityAttributeID);
        }

        public void DeleteManufacturingProcessQualityAttributesByID(int manufacturingProcessID, int appUserID)
        {
            // Removes every quality attribute row of the process and leaves its plain attributes.
            ExecuteNonQuery("DELETE FROM manufacturing_process_quality_attribute WHERE manufacturing_process_id = @id", "id", manufacturingProcessID);
        }

        // table is one of the two fixed attribute table names above, never a value from outside.
        private static int InsertChild(string table, int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID)
        {
            // The key column is the table name plus _id; for example,
            // manufacturing_process_attribute gives manufacturing_process_attribute_id. RETURNING
            // hands that new key back as the scalar.
            return (int)ExecuteScalar("INSERT INTO " + table + @" (manufacturing_process_id, extra_attribute_id, sort_order, created_by, modified_by)
                VALUES (@processID, @extraAttributeID, @sortOrder, @appUserID, @appUserID) RETURNING " + table + "_id",
                "processID", manufacturingProcessID, "extraAttributeID", extraAttributeID, "sortOrder", sortOrder, "appUserID", appUserID);
        }

        private static void UpdateChild(string table, int id, int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID)
        {
            // The same naming rule builds the key column in the WHERE clause, and created_by is
            // not written.
            ExecuteNonQuery("UPDATE " + table + @" SET manufacturing_process_id = @processID, extra_attribute_id = @extraAttributeID,
                sort_order = @sortOrder, modified_by = @appUserID, modified_date = now() WHERE " + table + "_id = @id",
                "id", id, "processID", manufacturingProcessID, "extraAttributeID", extraAttributeID, "sortOrder", sortOrder, "appUserID", appUserID);
        }
    }
}
