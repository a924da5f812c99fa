/*
 * Declares equipment reads that return DataSets and writes that take flat column values. Each
 * write carries the acting user's appUserID.
 */
using System;
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IEquipmentDAL
    {
        DataSet GetEquipments(string equipmentCode, string equipmentName, int? equipmentStatusID, bool chkDelete);
        void DeleteEquipment(int equipmentID, int appUserID);
        DataSet GetEquipmentByID(int equipmentID);
        /// <summary>
        /// Returns the new equipment id. Width, height and depth share a single sizeUOMID, weight
        /// has its own weightUOMID, and any of these may be null.
        /// </summary>
        int InsertEquipment(string equipmentCode, string equipmentName, string equipmentDescription, string manufacturer, string model,
            DateTime? acquisitionDate, double? width, double? height, double? depth, int? sizeUOMID, double? weight, int? weightUOMID,
            string ipAddress, int equipmentStatusID, bool deletedFlag, int appUserID);
        /// <summary>
        /// Takes the same values as InsertEquipment, keyed by equipmentID.
        /// </summary>
        void UpdateEquipment(int equipmentID, string equipmentCode, string equipmentName, string equipmentDescription, string manufacturer, string model,
            DateTime? acquisitionDate, double? width, double? height, double? depth, int? sizeUOMID, double? weight, int? weightUOMID,
            string ipAddress, int equipmentStatusID, bool deletedFlag, int appUserID);
    }
}
