/*
 * Searches wood patterns one page at a time, returning the page as table 0 and the total and
 * filtered counts as table 1.
 */
using System.Data;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class WoodPatternDAL : DataAccess, IWoodPatternDAL
    {
        public DataSet GetWoodPatternsBySearchText(string searchText, uint pageNumber, uint pageRowCount)
        {
            // Code and description are joined with a space and null parts become '', so a search
            // can match text that spans both fields; a null or empty searchText matches every
            // pattern.
            const string filter = @"FROM wood_pattern w
                WHERE coalesce(w.wood_pattern_code, '') || ' ' || coalesce(w.wood_pattern_description, '') ILIKE '%' || coalesce(@searchText::text, '') || '%'";
            return GetDataSet(SqlParts.Page(SqlParts.WoodPattern, filter, "w.wood_pattern_code, w.wood_pattern_id", "FROM wood_pattern"),
                SqlParts.PageParameters(pageNumber, pageRowCount, "searchText", searchText));
        }
    }
}
