/*
 * One line of a sales order, holding a back reference to its SalesOrder and the ordered Product as
 * Item. Nothing here keeps that reference in step with SalesOrder.SalesLines.
 */
using System;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Distribution.Models
{
    public class SalesLine : ModelBase
    {
        public int SalesLineID { get; set; }
        public SalesOrder SalesOrder { get; set; }
        public Product Item { get; set; }
        public DateTime? ExpectedShippingDate { get; set; }
        public double Qty { get; set; }
        public double? QtyRequestedForProduction { get; set; }
        public double? QtyProduced { get; set; }
    }
}
