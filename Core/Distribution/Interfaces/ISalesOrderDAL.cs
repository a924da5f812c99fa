using System.Data;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface ISalesOrderDAL
    {
        /// <summary>Table 0: the sales order; 1: its customer; 2: its lines; 3: their products.</summary>
        DataSet GetSalesOrderByID(int salesOrderID);
    }
}
