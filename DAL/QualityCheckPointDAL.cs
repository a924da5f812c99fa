using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class QualityCheckPointDAL : DataAccess, IQualityCheckPointDAL
    {
        private const string Columns = @"p.quality_check_point_id, p.quality_check_point_name, p.quality_check_point_instruction, p.quality_result_type_id,
            p.quality_value_type_id, p.tolerance_min, p.tolerance_max, p.created_date, p.modified_date, p.deleted_flag";

        public DataTable GetQualityCheckPointByID(int qualityCheckPointID)
        {
            return GetDataTable("SELECT " + Columns + " FROM quality_check_point p WHERE p.quality_check_point_id = @id", "id", qualityCheckPointID);
        }

        public int InsertQualityCheckPoint(string qualityCheckPointName, string qualityCheckPointInstruction, int qualityResultTypeID, int qualityValueTypeID,
            double? toleranceMin, double? toleranceMax, int appUserID)
        {
            return (int)ExecuteScalar(@"INSERT INTO quality_check_point (quality_check_point_name, quality_check_point_instruction, quality_result_type_id,
                quality_value_type_id, tolerance_min, tolerance_max, created_by, modified_by)
                VALUES (@name, @instruction, @resultTypeID, @valueTypeID, @toleranceMin, @toleranceMax, @appUserID, @appUserID) RETURNING quality_check_point_id",
                "name", qualityCheckPointName, "instruction", qualityCheckPointInstruction, "resultTypeID", qualityResultTypeID, "valueTypeID", qualityValueTypeID,
                "toleranceMin", toleranceMin, "toleranceMax", toleranceMax, "appUserID", appUserID);
        }

        public void UpdateQualityCheckPoint(int qualityCheckPointID, string qualityCheckPointName, string qualityCheckPointInstruction, int qualityResultTypeID,
            int qualityValueTypeID, double? toleranceMin, double? toleranceMax, int appUserID)
        {
            ExecuteNonQuery(@"UPDATE quality_check_point SET quality_check_point_name = @name, quality_check_point_instruction = @instruction,
                quality_result_type_id = @resultTypeID, quality_value_type_id = @valueTypeID, tolerance_min = @toleranceMin, tolerance_max = @toleranceMax,
                modified_by = @appUserID, modified_date = now() WHERE quality_check_point_id = @id",
                "id", qualityCheckPointID, "name", qualityCheckPointName, "instruction", qualityCheckPointInstruction, "resultTypeID", qualityResultTypeID,
                "valueTypeID", qualityValueTypeID, "toleranceMin", toleranceMin, "toleranceMax", toleranceMax, "appUserID", appUserID);
        }

        public void DeleteQualityCheckPoint(int qualityCheckPointID, int appUserID)
        {
            ExecuteNonQuery(@"UPDATE quality_check_point SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE quality_check_point_id = @id", "id", qualityCheckPointID, "appUserID", appUserID);
        }

        public DataSet GetQualityCheckPoints(uint pageNumber, uint pageRowCount, string searchText)
        {
            const string filter = @"FROM quality_check_point p WHERE NOT p.deleted_flag
                AND coalesce(p.quality_check_point_name, '') ILIKE '%' || coalesce(@searchText::text, '') || '%'";
            return GetDataSet("SELECT " + Columns + " " + filter + @" ORDER BY p.quality_check_point_name, p.quality_check_point_id LIMIT @rowCount OFFSET @offset;
                SELECT (SELECT count(*)::int FROM quality_check_point WHERE NOT deleted_flag) AS total_row_count,
                    (SELECT count(*)::int " + filter + ") AS filtered_row_count;",
                "searchText", searchText, "rowCount", (long)pageRowCount, "offset", ((long)pageNumber - 1) * pageRowCount);
        }
    }
}
