/*
 * Maintains quality value types, the values under each type with a passed flag, and the
 * per-culture translations of those values. Values are soft-deleted, while translations are
 * removed outright.
 */
using System;
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class QualityValueDAL : DataAccess, IQualityValueDAL
    {
        public int InsertQualityValueType(string qualityValueTypeName, string qualityValueTypeDescription, int appUserID)
        {
            // The insert runs only when no type has the same name, or the same non-empty
            // description. A null description makes the second test null, so only the name is
            // compared. When the insert is skipped, no id comes back, and Convert.ToInt32 turns a
            // null scalar into 0.
            return Convert.ToInt32(ExecuteScalar(@"INSERT INTO quality_value_type (quality_value_type_name, quality_value_type_description, created_by)
                SELECT @name, @description, @appUserID WHERE NOT EXISTS (SELECT 1 FROM quality_value_type
                    WHERE quality_value_type_name = @name OR (@description <> '' AND quality_value_type_description = @description))
                RETURNING quality_value_type_id",
                "name", qualityValueTypeName, "description", qualityValueTypeDescription, "appUserID", appUserID));
        }

        public DataSet GetQualityValueByID(int qualityValueID)
        {
            // Table 0 is the value, and table 1 its translations in insertion order.
            return GetDataSet("SELECT " + SqlParts.QualityValue + @" FROM quality_value v WHERE v.quality_value_id = @id;
                SELECT quality_value_translation_id, culture_id, translation FROM quality_value_translation
                    WHERE quality_value_id = @id ORDER BY quality_value_translation_id;", "id", qualityValueID);
        }

        public int InsertQualityValue(int qualityValueTypeID, string qualityValueName, bool isPassed, int appUserID)
        {
            return (int)ExecuteScalar(@"INSERT INTO quality_value (quality_value_type_id, quality_value_name, is_passed, created_by, modified_by)
                VALUES (@typeID, @name, @isPassed, @appUserID, @appUserID) RETURNING quality_value_id",
                "typeID", qualityValueTypeID, "name", qualityValueName, "isPassed", isPassed, "appUserID", appUserID);
        }

        public void UpdateQualityValue(int qualityValueID, int qualityValueTypeID, string qualityValueName, bool isPassed, int appUserID)
        {
            ExecuteNonQuery(@"UPDATE quality_value SET quality_value_type_id = @typeID, quality_value_name = @name, is_passed = @isPassed,
                modified_by = @appUserID, modified_date = now() WHERE quality_value_id = @id",
                "id", qualityValueID, "typeID", qualityValueTypeID, "name", qualityValueName, "isPassed", isPassed, "appUserID", appUserID);
        }

        public void DeleteQualityValue(int qualityValueID, int appUserID)
        {
            // The translations of the value are kept.
            ExecuteNonQuery(@"UPDATE quality_value SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE quality_value_id = @id", "id", qualityValueID, "appUserID", appUserID);
        }

        public int InsertQualityValueTranslation(int qualityValueID, int? cultureID, string translation)
        {
            // cultureID may be null.
            return (int)ExecuteScalar(@"INSERT INTO quality_value_translation (quality_value_id, culture_id, translation)
                VALUES (@id, @cultureID, @translation) RETURNING quality_value_translation_id",
                "id", qualityValueID, "cultureID", cultureID, "translation", translation);
        }

        public void UpdateQualityValueTranslation(int qualityValueTranslationID, int? cultureID, string translation)
        {
            ExecuteNonQuery("UPDATE quality_value_translation SET culture_id = @cultureID, translation = @translation WHERE quality_value_translation_id = @id",
                "id", qualityValueTranslationID, "cultureID", cultureID, "translation", translation);
        }

        public void DeleteQualityValueTranslation(int qualityValueTranslationID)
        {
            // This deletes the translation row itself.
            ExecuteNonQuery("DELETE FROM quality_value_translation WHERE quality_value_translation_id = @id", "id", qualityValueTranslationID);
        }

        public DataTable GetQualityValues(int qualityValueTypeID, string searchText, bool chkDelete)
        {
            // Names are not coalesced here, so a value with a null name never matches. When
            // chkDelete is true, deleted values are included.
            return GetDataTable("SELECT " + SqlParts.QualityValue + @" FROM quality_value v
                WHERE v.quality_value_type_id = @typeID AND v.quality_value_name ILIKE '%' || coalesce(@searchText::text, '') || '%'
                AND (@chkDelete OR NOT v.deleted_flag) ORDER BY v.quality_value_name, v.quality_value_id",
                "typeID", qualityValueTypeID, "searchText", searchText, "chkDelete", chkDelete);
        }
    }
}
