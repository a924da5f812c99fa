/*
 * Mirrors ICodeService at the row level: ids, names and an appUserID stand in where the service
 * takes Code objects and ILoginUser. Reads return a DataTable or a DataSet.
 */
using System.Data;

namespace BELTATRO.Core.Interfaces
{
    public interface ICodeDAL
    {
        DataTable GetCodeTypeByName(string codeTypeName);
        DataTable GetSubCodeTypes(int codeTypeID);
        /// <summary>Table 0: the category's sub code types; 1: its codes (with sub_code_type_name).</summary>
        DataSet GetCodes(string codeTypeName, string searchText);
        /// <summary>Table 0: the code (with code_type_name, sub_code_type_name); 1: its translations.</summary>
        DataSet GetCodeByID(int codeID);
        /// <summary>
        /// Returns the new code's id; subCodeTypeID is nullable, so a code can be stored without a
        /// sub code type.
        /// </summary>
        int InsertCode(int codeTypeID, int? subCodeTypeID, string codeName, int appUserID);
        void UpdateCode(int codeID, int? subCodeTypeID, string codeName, int appUserID);
        void DeleteCode(int codeID, int appUserID);
        /// <summary>
        /// Translation writes take no appUserID, unlike the code writes above.
        /// </summary>
        int InsertCodeTranslation(int codeID, string culture, string translation);
        void UpdateCodeTranslation(int codeTranslationID, string culture, string translation);
        void DeleteCodeTranslation(int codeTranslationID);
        DataTable GetQualityValueTypes();
        DataTable GetOrganizationalUnits();
    }
}
