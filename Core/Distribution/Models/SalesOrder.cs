/*
 * Sales order header with its customer, dates, tax flag and totals. OrderedDate, CreatedDate and
 * ModifiedDate are required, while the delivery and invoice dates are nullable. TotalPrice and
 * TotalTax are stored values; nothing here computes them from the lines.
 */
using System;
using System.Collections.ObjectModel;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Distribution.Models
{
    public class SalesOrder : ModelBase
    {
        public int SalesOrderID { get; set; }
        public string SalesOrderNumber { get; set; }
        public string CustomerOrderNumber { get; set; }
        public Customer Customer { get; set; }
        public DateTime OrderedDate { get; set; }
        public DateTime? RequestedDeliveryDate { get; set; }
        public DateTime? DeliveredDate { get; set; }
        public DateTime? InvoicedDate { get; set; }
        public bool Taxable { get; set; }
        public double TotalPrice { get; set; }
        public double TotalTax { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// Starts as an empty collection, so a new order never has null lines unless the public
        /// setter assigns null.
        /// </summary>
        public ObservableCollection<SalesLine> SalesLines { get; set; } = new ObservableCollection<SalesLine>();
    }
}
