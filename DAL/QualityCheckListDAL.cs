/*
 * Maintains quality check lists and the points linked to them. Lists are soft-deleted, while point
 * links are removed outright. The reads that go through the points of a list skip points flagged
 * as deleted.
 */
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class QualityCheckListDAL : DataAccess, IQualityCheckListDAL
    {
        // The list's points that are not deleted.
        private const string Points = @"FROM quality_check_list_point m JOIN quality_check_point p ON p.quality_check_point_id = m.quality_check_point_id
            WHERE m.quality_check_list_id = @id AND NOT p.deleted_flag";

        public DataSet GetQualityCheckListByID(int qualityCheckListID)
        {
            // Table 0 is the list row, or is empty for an unknown id. Table 1 holds its points
            // that are not deleted, sorted by name.
            return GetDataSet("SELECT " + SqlParts.QualityCheckList + @" FROM quality_check_list l WHERE l.quality_check_list_id = @id;
                SELECT " + SqlParts.QualityCheckPoint + " " + Points + " ORDER BY p.quality_check_point_name, p.quality_check_point_id;",
                "id", qualityCheckListID);
        }

        public DataTable GetQualityValues(int qualityCheckListID)
        {
            // This returns the values of every value type used by the list's points that are not
            // deleted. IN yields each value once even when several points share a type.
            return GetDataTable("SELECT " + SqlParts.QualityValue + @" FROM quality_value v
                WHERE NOT v.deleted_flag AND v.quality_value_type_id IN (SELECT p.quality_value_type_id " + Points + @")
                ORDER BY v.quality_value_type_id, v.quality_value_name, v.quality_value_id", "id", qualityCheckListID);
        }

        public int InsertQualityCheckList(string qualityCheckListName, string qualityCheckListDescription, int appUserID)
        {
            return (int)ExecuteScalar(@"INSERT INTO quality_check_list (quality_check_list_name, quality_check_list_description, created_by, modified_by)
                VALUES (@name, @description, @appUserID, @appUserID) RETURNING quality_check_list_id",
                "name", qualityCheckListName, "description", qualityCheckListDescription, "appUserID", appUserID);
        }

        public void UpdateQualityCheckList(int qualityCheckListID, string qualityCheckListName, string qualityCheckListDescription, int appUserID)
        {
            ExecuteNonQuery(@"UPDATE quality_check_list SET quality_check_list_name = @name, quality_check_list_description = @description,
                modified_by = @appUserID, modified_date = now() WHERE quality_check_list_id = @id",
                "id", qualityCheckListID, "name", qualityCheckListName, "description", qualityCheckListDescription, "appUserID", appUserID);
        }

        public void DeleteQualityCheckList(int qualityCheckListID)
        {
            // Only the flag and modified_date change here, and the list's point links stay in
            // place.
            ExecuteNonQuery("UPDATE quality_check_list SET deleted_flag = true, modified_date = now() WHERE quality_check_list_id = @id", "id", qualityCheckListID);
        }

        public void InsertQualityCheckListPoint(int qualityCheckListID, int qualityCheckPointID)
        {
            ExecuteNonQuery("INSERT INTO quality_check_list_point (quality_check_list_id, quality_check_point_id) VALUES (@listID, @pointID)",
                "listID", qualityCheckListID, "pointID", qualityCheckPointID);
        }

        public void DeleteQualityCheckListPoint(int qualityCheckListID, int qualityCheckPointID)
        {
            // This is a hard delete of the link; the point itself is untouched.
            ExecuteNonQuery("DELETE FROM quality_check_list_point WHERE quality_check_list_id = @listID AND quality_check_point_id = @pointID",
                "listID", qualityCheckListID, "pointID", qualityCheckPointID);
        }

        public DataTable GetQualityCheckLists(string searchText, bool chkDelete)
        {
            // A null searchText becomes an empty pattern, so '%%' matches every list, including
            // lists whose name is null. ILIKE makes the match ignore case. When chkDelete is true,
            // deleted lists are returned too.
            return GetDataTable("SELECT " + SqlParts.QualityCheckList + @" FROM quality_check_list l
                WHERE coalesce(l.quality_check_list_name, '') ILIKE '%' || coalesce(@searchText::text, '') || '%' AND (@chkDelete OR NOT l.deleted_flag)
                ORDER BY l.quality_check_list_name, l.quality_check_list_id", "searchText", searchText, "chkDelete", chkDelete);
        }

        public DataSet GetQualityCheckListsByPage(uint pageNumber, uint pageRowCount, string searchText)
        {
            const string filter = @"FROM quality_check_list l WHERE NOT l.deleted_flag
                AND coalesce(l.quality_check_list_name, '') ILIKE '%' || coalesce(@searchText::text, '') || '%'";
            // The fourth argument is a FROM clause with no search condition, unlike filter.
            return GetDataSet(SqlParts.Page(SqlParts.QualityCheckList, filter, "l.quality_check_list_name, l.quality_check_list_id",
                "FROM quality_check_list WHERE NOT deleted_flag"), SqlParts.PageParameters(pageNumber, pageRowCount, "searchText", searchText));
        }
    }
}
