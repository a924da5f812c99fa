/*
 * Contract that returns all vendor rows as one DataTable.
 */
using System.Data;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface IVendorDAL
    {
        DataTable GetVendors();
    }
}
