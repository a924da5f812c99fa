/*
 * Contract that returns one SalesOrder for a given salesOrderID.
 */
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface ISalesOrderService
    {
        SalesOrder GetSalesOrderByID(int salesOrderID);
    }
}
