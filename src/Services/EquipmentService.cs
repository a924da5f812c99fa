/*
 * Maps equipment rows returned by IEquipmentDAL into Equipment objects and passes Equipment fields
 * back to the DAL for insert, update and delete. Unit-of-measure and status ids are resolved
 * against the injected UOMCodes and EquipmentStatusCodes lists by List.Find, which yields null
 * when nothing matches. Every write forwards the signed-in user's AppUserID. GetEquipments and
 * GetEquipmentByID share the same column-to-property mapping, and GetEquipmentByID also reads the
 * deleted flag and a ModifiedBy user from a second table.
 */
using BELTATRO.Core.Codes;
using BELTATRO.Core.Common.Services;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace BELTATRO.Module.Production.Services
{
    public class EquipmentService : ServiceBase, IEquipmentService, INotifyPropertyChanged
    {
        #region property changed event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region fields
        private IEquipmentDAL _equipmentDAL;
        private UOMCodes _uOMCodes;
        private EquipmentStatusCodes _equipmentStatusCodes;

        #endregion

        #region constructors
        /// <summary>
        /// Stores the DAL and the two code-list holders; the lists are searched on every mapping
        /// call, so they must be loaded before any query.
        /// </summary>
        public EquipmentService(IEquipmentDAL equipmentDAL, UOMCodes uOMCodes, EquipmentStatusCodes equipmentStatusCodes)
        {
            _equipmentDAL = equipmentDAL;
            _uOMCodes = uOMCodes;
            _equipmentStatusCodes = equipmentStatusCodes;
        }
        #endregion
        #region methods
        /// <summary>
        /// Returns an empty collection when the DAL yields no tables; every filter argument,
        /// including chkDelete, is handed to the DAL unchanged.
        /// </summary>
        public ObservableCollection<Equipment> GetEquipments(string equipmentCode, string equipmentName, Nullable<int> equipmentStatusID, bool chkDelete)
        {
            ObservableCollection<Equipment> result = new ObservableCollection<Equipment>();
            DataSet ds = _equipmentDAL.GetEquipments(equipmentCode, equipmentName, equipmentStatusID, chkDelete);
            if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    // Text columns use ToString, so DBNull becomes an empty string rather than
                    // null, while equipment_id goes through Int32.Parse and throws on DBNull. UOM
                    // ids are read as nullable ints, so a DBNull unit column does not throw.
                    // equipment_status_id is read as int and throws InvalidCastException when
                    // DBNull. DeletedFlag is not read here, unlike GetEquipmentByID.
                    result.Add(new Equipment
                    {
                        EquipmentID = Int32.Parse(dr["equipment_id"].ToString()),
                        EquipmentCode = dr["equipment_code"].ToString(),
                        EquipmentName = dr["equipment_name"].ToString(),
                        EquipmentDescription = dr["equipment_description"].ToString(),
                        Manufacturer = dr["manufacturer"].ToString(),
                        Model = dr["model"].ToString(),
                        AcquisitionDate = dr.Field<Nullable<DateTime>>("acquisition_date"),
                        Width = getDouble(dr["width"]),
                        Height = getDouble(dr["height"]),
                        Depth = getDouble(dr["depth"]),
                        SizeUOM = _uOMCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<Nullable<int>>("size_uom_id")),
                        Weight = getDouble(dr["weight"]),
                        WeightUOM = _uOMCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<Nullable<int>>("weight_uom_id")),
                        IPAddress = dr["ip_address"].ToString(),
                        EquipmentStatus = _equipmentStatusCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("equipment_status_id"))
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Only the id and the caller's AppUserID reach the DAL; what deletion does to the stored
        /// row is decided there.
        /// </summary>
        public void DeleteEquipment(int equipmentID, ILoginUser loginUser)
        {
            _equipmentDAL.DeleteEquipment(equipmentID, loginUser.AppUserID);
        }

        /// <summary>
        /// Returns null when the DAL yields no tables or table 0 is empty, so callers must check
        /// for null; only the first row of table 0 is mapped.
        /// </summary>
        public Equipment GetEquipmentByID(int equipmentID )
        {
            Equipment result = null;
            AppUser modifiedBy = null;
           
            DataSet ds = _equipmentDAL.GetEquipmentByID(equipmentID);

            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Same mapping as GetEquipments, plus deleted_flag, which Field<Boolean>
                    // requires to be non-null.
                    DataRow dr = ds.Tables[0].Rows[0];
                    result = new Equipment
                    {
                        EquipmentID = Int32.Parse(dr["equipment_id"].ToString()),
                        EquipmentCode = dr["equipment_code"].ToString(),
                        EquipmentName = dr["equipment_name"].ToString(),
                        EquipmentDescription = dr["equipment_description"].ToString(),
                        Manufacturer = dr["manufacturer"].ToString(),
                        Model = dr["model"].ToString(),
                        AcquisitionDate = dr.Field<Nullable<DateTime>>("acquisition_date"),
                        Width = getDouble(dr["width"]),
                        Height = getDouble(dr["height"]),
                        Depth = getDouble(dr["depth"]),
                        SizeUOM = _uOMCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<Nullable<int>>("size_uom_id")),
                        Weight = getDouble(dr["weight"]),
                        WeightUOM = _uOMCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<Nullable<int>>("weight_uom_id")),
                        IPAddress = dr["ip_address"].ToString(),
                        EquipmentStatus = _equipmentStatusCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("equipment_status_id")),
                        DeletedFlag = dr.Field<Boolean>("deleted_flag")
                    };
                }
                // ModifiedBy is filled only when an equipment row was found and a second table
                // with at least one row exists; otherwise this method leaves it unset.
                if (result != null && ds.Tables.Count > 1)
                {
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        modifiedBy = new AppUser();
                        result.ModifiedBy = modifiedBy;
                        DataRow dr = ds.Tables[1].Rows[0];
                        // app_user_id goes through Int32.Parse and throws if the column is DBNull,
                        // while name becomes an empty string in that case.
                        modifiedBy.AppUserID = Int32.Parse(dr["app_user_id"].ToString());
                        modifiedBy.Name = dr["name"].ToString();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Flattens the Equipment into DAL arguments and returns the DAL's int result unchanged.
        /// SizeUOM and WeightUOM may be null, in which case ?. passes a null id, but
        /// EquipmentStatus must be set because its CodeID is read directly.
        /// </summary>
        public int InsertEquipment(Equipment equipment, ILoginUser loginUser)
        {  
            return _equipmentDAL.InsertEquipment(equipment.EquipmentCode, equipment.EquipmentName
                , equipment.EquipmentDescription, equipment.Manufacturer, equipment.Model, equipment.AcquisitionDate
                , equipment.Width, equipment.Height, equipment.Depth, equipment.SizeUOM?.CodeID
                , equipment.Weight, equipment.WeightUOM?.CodeID, equipment.IPAddress
                , equipment.EquipmentStatus.CodeID, equipment.DeletedFlag
                , loginUser.AppUserID);
        }

        /// <summary>
        /// Uses the same argument mapping as InsertEquipment plus EquipmentID to pick the row;
        /// nothing is returned, so a failure shows only as an exception from the DAL.
        /// </summary>
        public void UpdateEquipment(Equipment equipment, ILoginUser loginUser)
        {
            _equipmentDAL.UpdateEquipment(equipment.EquipmentID, equipment.EquipmentCode, equipment.EquipmentName
                , equipment.EquipmentDescription, equipment.Manufacturer, equipment.Model, equipment.AcquisitionDate
                , equipment.Width, equipment.Height, equipment.Depth, equipment.SizeUOM?.CodeID
                , equipment.Weight, equipment.WeightUOM?.CodeID, equipment.IPAddress
                , equipment.EquipmentStatus.CodeID, equipment.DeletedFlag
                , loginUser.AppUserID);
        }
        #endregion
    }
}
