/*
 * Returns every row of IVendorDAL.GetVendors as a Vendor with only its ID and name set. An empty
 * table gives an empty collection.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Services
{
    public class VendorService : IVendorService
    {
        private readonly IVendorDAL _vendorDAL;

        public VendorService(IVendorDAL vendorDAL)
        {
            _vendorDAL = vendorDAL;
        }

        public ObservableCollection<Vendor> GetVendors()
        {
            return new ObservableCollection<Vendor>(_vendorDAL.GetVendors().Rows.Cast<DataRow>().Select(dr => new Vendor
            {
                VendorID = dr.Field<int>("vendor_id"),
                VendorName = dr.Field<string>("vendor_name")
            }));
        }
    }
}
