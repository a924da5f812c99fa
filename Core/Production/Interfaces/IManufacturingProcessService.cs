/*
 * Declares the service contract for manufacturing processes in model form. It offers a list
 * filtered by search text and the chkDelete flag and a read by id. Its writes take the acting
 * ILoginUser. It also returns the extra attributes, and every list comes back as an
 * ObservableCollection for binding.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IManufacturingProcessService
    {
        ObservableCollection<ManufacturingProcess> GetManufacturingProcesses(string searchText, bool chkDelete);
        ManufacturingProcess GetManufacturingProcessByID(int selectedManufacturingProcessID);
        int AddManufacturingProcess(ManufacturingProcess entity, ILoginUser loginUser);
        void UpdateManufacturingProcess(ManufacturingProcess entity, ILoginUser loginUser);
        void DeleteManufacturingProcess(int manufacturingProcessID, ILoginUser loginUser);
        ObservableCollection<ExtraAttribute> GetExtraAttributes();
    }
}
