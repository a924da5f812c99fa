/*
 * Maintains quality check points: their name, instruction, result and value types, and tolerance
 * bounds. Deletion only sets a flag, which the paged search and the check-list point joins filter
 * on.
 */
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class QualityCheckPointDAL : DataAccess, IQualityCheckPointDAL
    {
        public DataTable GetQualityCheckPointByID(int qualityCheckPointID)
        {
            // An unknown id gives an empty table, and a deleted point is still returned.
            return GetDataTable("SELECT " + SqlParts.QualityCheckPoint + " FROM quality_check_point p WHERE p.quality_check_point_id = @id",
                "id", qualityCheckPointID);
        }

        public int InsertQualityCheckPoint(string qualityCheckPointName, string qualityCheckPointInstruction, int qualityResultTypeID, int qualityValueTypeID,
            double? toleranceMin, double? toleranceMax, int appUserID)
        {
            // Either tolerance may be null, which leaves that side unbounded.
            return (int)ExecuteScalar(@"INSERT INTO quality_check_point (quality_check_point_name, quality_check_point_instruction, quality_result_type_id,
                quality_value_type_id, tolerance_min, tolerance_max, created_by, modified_by)
                VALUES (@name, @instruction, @resultTypeID, @valueTypeID, @toleranceMin, @toleranceMax, @appUserID, @appUserID) RETURNING quality_check_point_id",
                "name", qualityCheckPointName, "instruction", qualityCheckPointInstruction, "resultTypeID", qualityResultTypeID, "valueTypeID", qualityValueTypeID,
                "toleranceMin", toleranceMin, "toleranceMax", toleranceMax, "appUserID", appUserID);
        }

        public void UpdateQualityCheckPoint(int qualityCheckPointID, string qualityCheckPointName, string qualityCheckPointInstruction, int qualityResultTypeID,
            int qualityValueTypeID, double? toleranceMin, double? toleranceMax, int appUserID)
        {
            // Every field is overwritten, so the caller must pass the full current values,
            // including the tolerances.
            ExecuteNonQuery(@"UPDATE quality_check_point SET quality_check_point_name = @name, quality_check_point_instruction = @instruction,
                quality_result_type_id = @resultTypeID, quality_value_type_id = @valueTypeID, tolerance_min = @toleranceMin, tolerance_max = @toleranceMax,
                modified_by = @appUserID, modified_date = now() WHERE quality_check_point_id = @id",
                "id", qualityCheckPointID, "name", qualityCheckPointName, "instruction", qualityCheckPointInstruction, "resultTypeID", qualityResultTypeID,
                "valueTypeID", qualityValueTypeID, "toleranceMin", toleranceMin, "toleranceMax", toleranceMax, "appUserID", appUserID);
        }

        public void DeleteQualityCheckPoint(int qualityCheckPointID, int appUserID)
        {
            // This is a soft delete. The links in quality_check_list_point remain, but list reads
            // drop the point through their deleted_flag filter.
            ExecuteNonQuery(@"UPDATE quality_check_point SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE quality_check_point_id = @id", "id", qualityCheckPointID, "appUserID", appUserID);
        }

        public DataSet GetQualityCheckPoints(uint pageNumber, uint pageRowCount, string searchText)
        {
            const string filter = @"FROM quality_check_point p WHERE NOT p.deleted_flag
                AND coalesce(p.quality_check_point_name, '') ILIKE '%' || coalesce(@searchText::text, '') || '%'";
            // Any name containing searchText, ignoring case, matches; a null searchText matches
            // every point that is not deleted.
            return GetDataSet(SqlParts.Page(SqlParts.QualityCheckPoint, filter, "p.quality_check_point_name, p.quality_check_point_id",
                "FROM quality_check_point WHERE NOT deleted_flag"), SqlParts.PageParameters(pageNumber, pageRowCount, "searchText", searchText));
        }
    }
}
