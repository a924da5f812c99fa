/*
 * Extends the inherited product attribute with its own ID, a ProductID and a SalesLineID; setting
 * these auto-properties raises no change notification.
 */
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Distribution.Models
{
    /// <summary>Product-level copy of a production product attribute.</summary>
    public class ProductProductAttribute : ProductionProductAttribute
    {
        public int ProductProductAttributeID { get; set; }
        public int ProductID { get; set; }
        public int SalesLineID { get; set; }
    }
}
