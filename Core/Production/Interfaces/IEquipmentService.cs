/*
 * Object-level counterpart of IEquipmentDAL: Equipment objects replace the column lists, and an
 * ILoginUser replaces appUserID. InsertEquipment returns the new id.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IEquipmentService
    {
        ObservableCollection<Equipment> GetEquipments(string equipmentCode, string equipmentName, int? equipmentStatusID, bool chkDelete);
        void DeleteEquipment(int equipmentID, ILoginUser loginUser);
        Equipment GetEquipmentByID(int equipmentID);
        int InsertEquipment(Equipment equipment, ILoginUser loginUser);
        void UpdateEquipment(Equipment equipment, ILoginUser loginUser);
    }
}
