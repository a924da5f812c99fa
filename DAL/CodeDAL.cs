/*
 * Reads and writes the code lists in the code, code_type and code_translation tables through the
 * DataAccess helpers. Lookups go by the top-level category name. GetCodes returns the category's
 * sub code types beside its codes, and GetCodeByID returns one code with its translations. Codes
 * are soft-deleted by flag, while translations are deleted outright, and the inserts return the
 * new key via RETURNING.
 */
using System;
using System.Data;
using BELTATRO.Core.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    /// <summary>Code lists: a category is a top-level code_type (no parent); its sub code types have it as parent.</summary>
    public class CodeDAL : DataAccess, ICodeDAL
    {
        /// <summary>
        /// Select list and FROM clause shared by GetCodes and GetCodeByID, which append their own
        /// WHERE. The join to t lets them filter by category name, and the LEFT JOIN to s keeps
        /// codes with no sub code type, giving them a null sub_code_type_name.
        /// </summary>
        private const string Codes = @"c.code_id, c.code_name, c.sub_code_type_id, s.code_type_name AS sub_code_type_name
            FROM code c JOIN code_type t ON t.code_type_id = c.code_type_id LEFT JOIN code_type s ON s.code_type_id = c.sub_code_type_id";

        public DataTable GetCodeTypeByName(string codeTypeName)
        {
            // Only a top-level type matches, so a sub code type with the same name gives an empty
            // table.
            return GetDataTable(@"SELECT code_type_id, code_type_name FROM code_type
                WHERE code_type_name = @codeTypeName AND parent_code_type_id IS NULL", "codeTypeName", codeTypeName);
        }

        public DataTable GetSubCodeTypes(int codeTypeID)
        {
            return GetDataTable(@"SELECT code_type_id, code_type_name FROM code_type
                WHERE parent_code_type_id = @codeTypeID ORDER BY code_type_id", "codeTypeID", codeTypeID);
        }

        public DataSet GetCodes(string codeTypeName, string searchText)
        {
            // Both statements share @codeTypeName. A null or empty searchText matches every
            // non-deleted code of the category, and a code whose name is null never matches, since
            // no coalesce wraps c.code_name.
            return GetDataSet(@"SELECT s.code_type_id, s.code_type_name FROM code_type s
                    JOIN code_type t ON t.code_type_id = s.parent_code_type_id
                    WHERE t.code_type_name = @codeTypeName AND t.parent_code_type_id IS NULL ORDER BY s.code_type_id;
                SELECT " + Codes + @"
                    WHERE t.code_type_name = @codeTypeName AND t.parent_code_type_id IS NULL AND NOT c.deleted_flag
                    AND c.code_name ILIKE '%' || coalesce(@searchText::text, '') || '%' ORDER BY c.code_id;",
                "codeTypeName", codeTypeName, "searchText", searchText);
        }

        public DataSet GetCodeByID(int codeID)
        {
            // Codes begins with the code columns, so the code type id and name are prepended here.
            // No deleted_flag test applies, so a soft-deleted code still loads by its id.
            return GetDataSet("SELECT c.code_type_id, t.code_type_name, " + Codes + @" WHERE c.code_id = @codeID;
                SELECT code_translation_id, culture, translation FROM code_translation WHERE code_id = @codeID ORDER BY code_translation_id;",
                "codeID", codeID);
        }

        public int InsertCode(int codeTypeID, int? subCodeTypeID, string codeName, int appUserID)
        {
            // The same user is written as creator and last modifier, and a null subCodeTypeID
            // stores a null.
            return Convert.ToInt32(ExecuteScalar(@"INSERT INTO code (code_type_id, sub_code_type_id, code_name, created_by, modified_by)
                VALUES (@codeTypeID, @subCodeTypeID, @codeName, @appUserID, @appUserID) RETURNING code_id",
                "codeTypeID", codeTypeID, "subCodeTypeID", subCodeTypeID, "codeName", codeName, "appUserID", appUserID));
        }

        public void UpdateCode(int codeID, int? subCodeTypeID, string codeName, int appUserID)
        {
            // code_type_id is left as stored, so a code cannot move to another category here.
            ExecuteNonQuery(@"UPDATE code SET sub_code_type_id = @subCodeTypeID, code_name = @codeName, modified_by = @appUserID, modified_date = now()
                WHERE code_id = @codeID", "codeID", codeID, "subCodeTypeID", subCodeTypeID, "codeName", codeName, "appUserID", appUserID);
        }

        public void DeleteCode(int codeID, int appUserID)
        {
            // Soft delete: the row stays, and GetCodes stops listing it.
            ExecuteNonQuery(@"UPDATE code SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE code_id = @codeID", "codeID", codeID, "appUserID", appUserID);
        }

        public int InsertCodeTranslation(int codeID, string culture, string translation)
        {
            return Convert.ToInt32(ExecuteScalar(@"INSERT INTO code_translation (code_id, culture, translation)
                VALUES (@codeID, @culture, @translation) RETURNING code_translation_id",
                "codeID", codeID, "culture", culture, "translation", translation));
        }

        public void UpdateCodeTranslation(int codeTranslationID, string culture, string translation)
        {
            ExecuteNonQuery(@"UPDATE code_translation SET culture = @culture, translation = @translation
                WHERE code_translation_id = @codeTranslationID",
                "codeTranslationID", codeTranslationID, "culture", culture, "translation", translation);
        }

        public void DeleteCodeTranslation(int codeTranslationID)
        {
            // Removes the row outright, unlike DeleteCode.
            ExecuteNonQuery("DELETE FROM code_translation WHERE code_translation_id = @codeTranslationID", "codeTranslationID", codeTranslationID);
        }

        public DataTable GetQualityValueTypes()
        {
            return GetDataTable(@"SELECT quality_value_type_id, quality_value_type_name, quality_value_type_description
                FROM quality_value_type ORDER BY quality_value_type_id");
        }

        public DataTable GetOrganizationalUnits()
        {
            return GetDataTable("SELECT organizational_unit_id FROM organizational_unit ORDER BY organizational_unit_id");
        }
    }
}
