/*
 * Lists every vendor, by name then id, as one table through the shared Vendors query.
 */
using System.Data;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class VendorDAL : DataAccess, IVendorDAL
    {
        public DataTable GetVendors()
        {
            return GetDataTable(SqlParts.Vendors);
        }
    }
}
