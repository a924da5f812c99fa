/*
 * Loads one sales order with its customer, lines and products in a single command of four SELECTs
 * that share the @id parameter.
 */
using System.Data;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class SalesOrderDAL : DataAccess, ISalesOrderDAL
    {
        public DataSet GetSalesOrderByID(int salesOrderID)
        {
            // Tables 0-3 are the order, its customer, its lines by line id, and the products used
            // by the lines, each product once even when several lines share it; an unknown id
            // gives four empty tables.
            return GetDataSet("SELECT " + SqlParts.SalesOrder + @" FROM sales_order o WHERE o.sales_order_id = @id;
                SELECT " + SqlParts.Customer + @" FROM customer c JOIN sales_order o ON o.customer_id = c.customer_id WHERE o.sales_order_id = @id;
                SELECT l.sales_line_id, l.product_id, l.expected_shipping_date, l.qty FROM sales_line l WHERE l.sales_order_id = @id ORDER BY l.sales_line_id;
                SELECT " + SqlParts.Product + @" FROM product p
                    WHERE p.product_id IN (SELECT l.product_id FROM sales_line l WHERE l.sales_order_id = @id);",
                "id", salesOrderID);
        }
    }
}
