using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface IVendorService
    {
        /// <summary>All vendors, by name; SalesProductionDialog picks the materials' vendors from them.</summary>
        ObservableCollection<Vendor> GetVendors();
    }
}
