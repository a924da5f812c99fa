/*
 * Assembles one sales order from a four-table ISalesOrderDAL result: table 0 the order, table 1
 * its customer, table 2 its lines, and table 3 the products those lines use. Products are mapped
 * once through ProductService.ToProduct with the shared code lists and then attached to lines by
 * product ID.
 */
using System;
using System.Data;
using System.Linq;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Services
{
    public class SalesOrderService : ISalesOrderService
    {
        private readonly ISalesOrderDAL _salesOrderDAL;
        private readonly ProductType1Codes _productType1Codes;
        private readonly ProductType2Codes _productType2Codes;
        private readonly UOMCodes _uomCodes;

        public SalesOrderService(ISalesOrderDAL salesOrderDAL, ProductType1Codes productType1Codes, ProductType2Codes productType2Codes, UOMCodes uomCodes)
        {
            _salesOrderDAL = salesOrderDAL;
            _productType1Codes = productType1Codes;
            _productType2Codes = productType2Codes;
            _uomCodes = uomCodes;
        }

        /// <summary>The sales order with its customer and its lines, each with its product; null when there is no such order.</summary>
        public SalesOrder GetSalesOrderByID(int salesOrderID)
        {
            DataSet ds = _salesOrderDAL.GetSalesOrderByID(salesOrderID);
            // Null only when table 0 is empty. Rows after the first are ignored.
            DataRow dr = ds.Tables[0].Rows.Cast<DataRow>().FirstOrDefault();
            if (dr == null)
                return null;
            // Customer is the first row of table 1, or null when that table is empty. A null
            // ordered_date throws from Field<DateTime>.
            SalesOrder salesOrder = new SalesOrder
            {
                SalesOrderID = dr.Field<int>("sales_order_id"),
                SalesOrderNumber = dr.Field<string>("sales_order_number"),
                Customer = ds.Tables[1].Rows.Cast<DataRow>().Select(CustomerService.ToCustomer).FirstOrDefault(),
                OrderedDate = dr.Field<DateTime>("ordered_date")
            };
            // The product list is built once and searched for each line. A line whose product_id
            // has no row in table 3 gets a null Item.
            var products = ds.Tables[3].Rows.Cast<DataRow>().Select(p => ProductService.ToProduct(p, _productType1Codes, _productType2Codes, _uomCodes)).ToList();
            foreach (DataRow line in ds.Tables[2].Rows)
            {
                // Each line points back to its SalesOrder, so the order and its lines reference
                // each other.
                salesOrder.SalesLines.Add(new SalesLine
                {
                    SalesLineID = line.Field<int>("sales_line_id"),
                    SalesOrder = salesOrder,
                    Item = products.Find(p => p.ProductID == line.Field<int>("product_id")),
                    ExpectedShippingDate = line.Field<DateTime?>("expected_shipping_date"),
                    Qty = line.Field<double>("qty")
                });
            }
            return salesOrder;
        }
    }
}
