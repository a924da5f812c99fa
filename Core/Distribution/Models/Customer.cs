/*
 * Customer record whose auto-properties do not go through ModelBase.SetProperty.
 */
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Distribution.Models
{
    public class Customer : ModelBase
    {
        public int CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDescription { get; set; }
    }
}
