/*
 * Reads and writes equipment rows through the DataAccess helpers. GetEquipments filters by code,
 * name, status and deleted flag, and GetEquipmentByID adds the last editor as a second table.
 * Insert and update take every column. DeleteEquipment only sets the deleted flag, so the row
 * stays and reappears in the list when chkDelete is true.
 */
using System;
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class EquipmentDAL : DataAccess, IEquipmentDAL
    {
        /// <summary>
        /// Column list shared by the list and detail queries, so both return the same equipment
        /// shape, deleted_flag included.
        /// </summary>
        private const string Columns = @"e.equipment_id, e.equipment_code, e.equipment_name, e.equipment_description, e.manufacturer, e.model,
            e.acquisition_date, e.width, e.height, e.depth, e.size_uom_id, e.weight, e.weight_uom_id, e.ip_address, e.equipment_status_id, e.deleted_flag";

        /// <summary>A null or 0 status means all statuses; chkDelete includes the deleted rows.</summary>
        public DataSet GetEquipments(string equipmentCode, string equipmentName, int? equipmentStatusID, bool chkDelete)
        {
            // The text filters are case-insensitive substring matches that treat null as empty, so
            // a null argument matches all. coalesce on the columns lets rows with a null code or
            // name pass an empty filter. Status 0 and null both disable the status test, while 3
            // keeps only status 3. With chkDelete false, deleted rows drop out, and the id breaks
            // ties between equal codes.
            return GetDataSet("SELECT " + Columns + @" FROM equipment e
                WHERE coalesce(e.equipment_code, '') ILIKE '%' || coalesce(@equipmentCode::text, '') || '%'
                AND coalesce(e.equipment_name, '') ILIKE '%' || coalesce(@equipmentName::text, '') || '%'
                AND (coalesce(@equipmentStatusID::int, 0) = 0 OR e.equipment_status_id = @equipmentStatusID::int)
                AND (@chkDelete OR NOT e.deleted_flag)
                ORDER BY e.equipment_code, e.equipment_id",
                "equipmentCode", equipmentCode, "equipmentName", equipmentName, "equipmentStatusID", equipmentStatusID, "chkDelete", chkDelete);
        }

        public void DeleteEquipment(int equipmentID, int appUserID)
        {
            // Soft delete: the row stays and records who deleted it and when.
            ExecuteNonQuery(@"UPDATE equipment SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE equipment_id = @equipmentID", "equipmentID", equipmentID, "appUserID", appUserID);
        }

        /// <summary>Table 0: the equipment; table 1: the user who changed it last.</summary>
        public DataSet GetEquipmentByID(int equipmentID)
        {
            // This is an inner join, so table 1 is empty when modified_by matches no user row.
            return GetDataSet("SELECT " + Columns + @" FROM equipment e WHERE e.equipment_id = @equipmentID;
                SELECT u.app_user_id, u.name FROM equipment e JOIN app_user u ON u.app_user_id = e.modified_by WHERE e.equipment_id = @equipmentID;",
                "equipmentID", equipmentID);
        }

        public int InsertEquipment(string equipmentCode, string equipmentName, string equipmentDescription, string manufacturer, string model,
            DateTime? acquisitionDate, double? width, double? height, double? depth, int? sizeUOMID, double? weight, int? weightUOMID,
            string ipAddress, int equipmentStatusID, bool deletedFlag, int appUserID)
        {
            // Returns the new equipment_id. The same user fills created_by and modified_by, and
            // null measures or units are stored as nulls.
            return (int)ExecuteScalar(@"INSERT INTO equipment (equipment_code, equipment_name, equipment_description, manufacturer, model,
                acquisition_date, width, height, depth, size_uom_id, weight, weight_uom_id, ip_address, equipment_status_id, deleted_flag,
                created_by, modified_by)
                VALUES (@equipmentCode, @equipmentName, @equipmentDescription, @manufacturer, @model, @acquisitionDate, @width, @height,
                @depth, @sizeUOMID, @weight, @weightUOMID, @ipAddress, @equipmentStatusID, @deletedFlag, @appUserID, @appUserID)
                RETURNING equipment_id",
                "equipmentCode", equipmentCode, "equipmentName", equipmentName, "equipmentDescription", equipmentDescription,
                "manufacturer", manufacturer, "model", model, "acquisitionDate", acquisitionDate, "width", width, "height", height,
                "depth", depth, "sizeUOMID", sizeUOMID, "weight", weight, "weightUOMID", weightUOMID, "ipAddress", ipAddress,
                "equipmentStatusID", equipmentStatusID, "deletedFlag", deletedFlag, "appUserID", appUserID);
        }

        public void UpdateEquipment(int equipmentID, string equipmentCode, string equipmentName, string equipmentDescription, string manufacturer, string model,
            DateTime? acquisitionDate, double? width, double? height, double? depth, int? sizeUOMID, double? weight, int? weightUOMID,
            string ipAddress, int equipmentStatusID, bool deletedFlag, int appUserID)
        {
            // Overwrites every column including deleted_flag, so an update can also set or clear
            // the deletion; created_by keeps its stored value.
            ExecuteNonQuery(@"UPDATE equipment SET equipment_code = @equipmentCode, equipment_name = @equipmentName,
                equipment_description = @equipmentDescription, manufacturer = @manufacturer, model = @model, acquisition_date = @acquisitionDate,
                width = @width, height = @height, depth = @depth, size_uom_id = @sizeUOMID, weight = @weight, weight_uom_id = @weightUOMID,
                ip_address = @ipAddress, equipment_status_id = @equipmentStatusID, deleted_flag = @deletedFlag, modified_by = @appUserID,
                modified_date = now() WHERE equipment_id = @equipmentID",
                "equipmentID", equipmentID, "equipmentCode", equipmentCode, "equipmentName", equipmentName, "equipmentDescription", equipmentDescription,
                "manufacturer", manufacturer, "model", model, "acquisitionDate", acquisitionDate, "width", width, "height", height,
                "depth", depth, "sizeUOMID", sizeUOMID, "weight", weight, "weightUOMID", weightUOMID, "ipAddress", ipAddress,
                "equipmentStatusID", equipmentStatusID, "deletedFlag", deletedFlag, "appUserID", appUserID);
        }
    }
}
