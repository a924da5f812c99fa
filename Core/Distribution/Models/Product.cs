/*
 * Product record whose two type fields and unit are whole Code objects rather than ids.
 * UnitDecimalPoint is a plain int, and InventoryControlled is a flag.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Distribution.Models
{
    public class Product : ModelBase
    {
        public int ProductID { get; set; }
        public string ProductNumber { get; set; }
        public string ProductName { get; set; }
        public string ProductDescription { get; set; }
        public Code ProductType1 { get; set; }
        public Code ProductType2 { get; set; }
        public Code UOM { get; set; }
        public int UnitDecimalPoint { get; set; }
        public bool InventoryControlled { get; set; }
    }
}
