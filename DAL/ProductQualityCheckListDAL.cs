/*
 * Keeps one check list per product and quality check type, and looks it up by the type's code
 * name.
 */
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class ProductQualityCheckListDAL : DataAccess, IProductQualityCheckListDAL
    {
        public DataTable GetProductQualityCheckListByProduct(int productID, string qualityCheckTypeName)
        {
            // Filters by joining the type id to code, so callers pass a name such as ProductionQI
            // rather than an id. The query returns one row per type code carrying that name.
            return GetDataTable(@"SELECT q.quality_check_type_id, l.quality_check_list_id, l.quality_check_list_name FROM product_quality_check_list q
                JOIN code t ON t.code_id = q.quality_check_type_id JOIN quality_check_list l ON l.quality_check_list_id = q.quality_check_list_id
                WHERE q.product_id = @productID AND t.code_name = @typeName", "productID", productID, "typeName", qualityCheckTypeName);
        }

        public void SaveProductQualityCheckList(int productID, int qualityCheckTypeID, int qualityCheckListID, int appUserID)
        {
            // PostgreSQL's ON CONFLICT (product_id, quality_check_type_id) needs a unique
            // constraint on those columns. On conflict only the list, modifier and modified date
            // change, so created_by keeps the user who first saved the row.
            ExecuteNonQuery(@"INSERT INTO product_quality_check_list (product_id, quality_check_type_id, quality_check_list_id, created_by, modified_by)
                VALUES (@productID, @typeID, @listID, @appUserID, @appUserID) ON CONFLICT (product_id, quality_check_type_id)
                DO UPDATE SET quality_check_list_id = EXCLUDED.quality_check_list_id, modified_by = EXCLUDED.modified_by, modified_date = now()",
                "productID", productID, "typeID", qualityCheckTypeID, "listID", qualityCheckListID, "appUserID", appUserID);
        }
    }
}
