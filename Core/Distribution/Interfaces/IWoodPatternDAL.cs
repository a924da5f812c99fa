using System.Data;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface IWoodPatternDAL
    {
        /// <summary>Table 0: one page of the wood patterns whose code or description contains searchText; 1: total_row_count, filtered_row_count.</summary>
        DataSet GetWoodPatternsBySearchText(string searchText, uint pageNumber, uint pageRowCount);
    }
}
