using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class SalesLineProcessAttributeDAL : DataAccess, ISalesLineProcessAttributeDAL
    {
        /// <summary>Table 0: the attribute rows of the order's lines; table 1: their wood patterns.</summary>
        public DataSet GetSalesLineProcessAttributesBySalesOrderID(int salesOrderID)
        {
            return Get("a.sales_line_id IN (SELECT sales_line_id FROM sales_line WHERE sales_order_id = @id)", salesOrderID);
        }

        /// <summary>Table 0: the attribute row of the line; table 1: its wood pattern.</summary>
        public DataSet GetSalesLineProcessAttributesBySalesLineID(int salesLineID)
        {
            return Get("a.sales_line_id = @id", salesLineID);
        }

        // where is one of the two fixed conditions above.
        private static DataSet Get(string where, int id)
        {
            return GetDataSet("SELECT a.sales_line_id, a.wood_pattern_id, a.changeable_label_text, a.special_notes FROM sales_line_process_attribute a WHERE "
                + where + @" ORDER BY a.sales_line_id;
                SELECT " + SqlParts.WoodPattern + @" FROM wood_pattern w
                    WHERE w.wood_pattern_id IN (SELECT a.wood_pattern_id FROM sales_line_process_attribute a WHERE " + where + ");",
                "id", id);
        }
    }
}
