/*
 * Reads sales line process attributes as DataSets, either for a whole sales order or for one sales
 * line.
 */
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface ISalesLineProcessAttributeDAL
    {
        DataSet GetSalesLineProcessAttributesBySalesOrderID(int salesOrderID);
        DataSet GetSalesLineProcessAttributesBySalesLineID(int salesLineID);
    }
}
