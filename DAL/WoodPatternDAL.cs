using System.Data;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class WoodPatternDAL : DataAccess, IWoodPatternDAL
    {
        public DataSet GetWoodPatternsBySearchText(string searchText, uint pageNumber, uint pageRowCount)
        {
            const string match = "coalesce(w.wood_pattern_code, '') || ' ' || coalesce(w.wood_pattern_description, '') ILIKE '%' || coalesce(@searchText::text, '') || '%'";
            return GetDataSet("SELECT " + SqlParts.WoodPattern + " FROM wood_pattern w WHERE " + match + @"
                    ORDER BY w.wood_pattern_code, w.wood_pattern_id LIMIT @rowCount OFFSET @offset;
                SELECT count(*)::int AS total_row_count, (count(*) FILTER (WHERE " + match + "))::int AS filtered_row_count FROM wood_pattern w;",
                "searchText", searchText, "rowCount", (long)pageRowCount, "offset", ((long)pageNumber - 1) * pageRowCount);
        }
    }
}
