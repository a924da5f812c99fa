/*
 * Declares the data calls for manufacturing processes and for the two attribute lists on each
 * process, ordinary attributes and quality attributes. Both lists have the same set of calls.
 * Insert returns the new id, update and delete each act on one row, and a bulk delete is keyed by
 * process id. Every write takes the acting user's appUserID.
 */
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IManufacturingProcessDAL
    {
        DataSet GetManufacturingProcesses(string searchText, bool chkDelete);
        /// <summary>
        /// Takes no parameters; attribute rows point at extra attributes through extraAttributeID.
        /// </summary>
        DataTable GetExtraAttributes();
        DataSet GetManufacturingProcessByID(int manufacturingProcessID);
        /// <summary>
        /// Returns the new process id. sortOrder is nullable here, while attribute rows require an
        /// int sortOrder.
        /// </summary>
        int InsertManufacturingProcess(string manufacturingProcessName, string manufacturingProcessDescription, int processTypeID, string color,
            int? sortOrder, bool isQualityCheckRequired, bool isOpticalInspectionAvailable, int appUserID);
        void UpdateManufacturingProcess(int manufacturingProcessID, string manufacturingProcessName, string manufacturingProcessDescription, int processTypeID,
            string color, int? sortOrder, bool isQualityCheckRequired, bool isOpticalInspectionAvailable, int appUserID);
        void DeleteManufacturingProcess(int manufacturingProcessID, int appUserID);
        int InsertManufacturingProcessAttribute(int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID);
        void UpdateManufacturingProcessAttribute(int manufacturingProcessAttributeID, int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID);
        void DeleteManufacturingProcessAttribute(int manufacturingProcessAttributeID, int appUserID);
        /// <summary>
        /// Takes the process id rather than an attribute id, unlike
        /// DeleteManufacturingProcessAttribute above.
        /// </summary>
        void DeleteManufacturingProcessAttributesByID(int manufacturingProcessID, int appUserID);
        int InsertManufacturingProcessQualityAttribute(int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID);
        void UpdateManufacturingProcessQualityAttribute(int manufacturingProcessQualityAttributeID, int manufacturingProcessID, int extraAttributeID, int sortOrder, int appUserID);
        void DeleteManufacturingProcessQualityAttribute(int manufacturingProcessQualityAttributeID, int appUserID);
        /// <summary>
        /// Quality-attribute counterpart of the bulk delete above, also keyed by the process id.
        /// </summary>
        void DeleteManufacturingProcessQualityAttributesByID(int manufacturingProcessID, int appUserID);
    }
}
