/*
 * Service contract that builds one SalesLineProcessAttribute for a given SalesLine.
 */
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface ISalesLineProcessAttributeService
    {
        SalesLineProcessAttribute GetSalesLineProcessAttributesBySalesLineID(SalesLine salesLine);
    }
}
