/*
 * Adds its own ID and the keys of its product and sales line to the inherited attribute; these
 * auto-properties raise no change notification.
 */
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Distribution.Models
{
    /// <summary>Product-level copy of a production process attribute.</summary>
    public class ProductProcessAttribute : ProductionProcessAttribute
    {
        public int ProductProcessAttributeID { get; set; }
        public int ProductID { get; set; }
        public int SalesLineID { get; set; }
    }
}
