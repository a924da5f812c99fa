/*
 * Reads one page of wood patterns from IWoodPatternDAL. Table 0 gives the pattern rows, mapped to
 * WoodPattern, and table 1 one row with the total and filtered counts, which go back through the
 * ref parameters.
 */
using System.Collections.ObjectModel;
using System.Data;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Services
{
    public class WoodPatternService : IWoodPatternService
    {
        private readonly IWoodPatternDAL _woodPatternDAL;

        public WoodPatternService(IWoodPatternDAL woodPatternDAL)
        {
            _woodPatternDAL = woodPatternDAL;
        }

        /// <summary>One page of the wood patterns whose code or description contains searchText.</summary>
        public ObservableCollection<WoodPattern> GetWoodPatternsBySearchText(string searchText, uint pageNumber, uint pageRowCount,
            ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            // Here the search text comes before the paging arguments, the reverse of
            // ProductService.GetEntitiesBySearchText, so calls must keep this order.
            DataSet ds = _woodPatternDAL.GetWoodPatternsBySearchText(searchText, pageNumber, pageRowCount);
            ObservableCollection<WoodPattern> woodPatterns = new ObservableCollection<WoodPattern>();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                woodPatterns.Add(new WoodPattern
                {
                    WoodPatternID = dr.Field<int>("wood_pattern_id"),
                    WoodPatternCode = dr.Field<string>("wood_pattern_code"),
                    WoodPatternDescription = dr.Field<string>("wood_pattern_description")
                });
            }
            // Table 1 must hold a row, or Rows[0] throws. The counts are ints cast to uint.
            numberOfTotalRows = (uint)ds.Tables[1].Rows[0].Field<int>("total_row_count");
            numberOfFilteredRows = (uint)ds.Tables[1].Rows[0].Field<int>("filtered_row_count");
            return woodPatterns;
        }
    }
}
