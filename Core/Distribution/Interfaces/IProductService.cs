/*
 * Returns one page of products matching the search text and a product type 2 code, with total and
 * filtered row counts returned through ref.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface IProductService
    {
        ObservableCollection<Product> GetEntitiesBySearchText(uint pageNumber, uint pageRowCount, string searchText, string productType2Code, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
    }
}
