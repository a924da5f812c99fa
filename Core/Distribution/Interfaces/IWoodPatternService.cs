/*
 * Returns one page of wood patterns matching the search text, with the total and filtered row
 * counts passed back through the ref parameters.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface IWoodPatternService
    {
        ObservableCollection<WoodPattern> GetWoodPatternsBySearchText(string searchText, uint pageNumber, uint pageRowCount, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
    }
}
