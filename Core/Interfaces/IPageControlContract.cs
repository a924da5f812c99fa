/*
 * Data source for PaggingControl: one page of records and the total record count.
 */
using System.Collections.Generic;

namespace BELTATRO.Core.Interfaces
{
    public interface IPageControlContract
    {
        ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag);
        uint GetTotalCount();
    }
}
