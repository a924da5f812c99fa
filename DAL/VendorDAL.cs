using System.Data;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class VendorDAL : DataAccess, IVendorDAL
    {
        public DataTable GetVendors()
        {
            return GetDataTable("SELECT v.vendor_id, v.vendor_name, v.vendor_description FROM vendor v ORDER BY v.vendor_name, v.vendor_id");
        }
    }
}
