/*
 * Vendor record with id, name and description as plain auto-properties.
 */
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Distribution.Models
{
    public class Vendor : ModelBase
    {
        public int VendorID { get; set; }
        public string VendorName { get; set; }
        public string VendorDescription { get; set; }
    }
}
