using System.Collections.ObjectModel;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Interfaces
{
    public interface ICodeService
    {
        /// <summary>The top-level code type (category) of that name, or null.</summary>
        CodeType GetCodeTypeByName(string codeTypeName);
        ObservableCollection<CodeType> GetSubCodeTypes(int codeTypeID);
        /// <summary>Fills the two lists with the category's sub code types and its codes that are not deleted.</summary>
        void GetAllCodes(string codeTypeName, ObservableCollection<CodeType> codeTypes, ObservableCollection<Code> codes);
        /// <summary>The codes of the category that are not deleted and whose name contains searchText (null for all).</summary>
        ObservableCollection<Code> GetCodes(string codeTypeName, string searchText);
        /// <summary>The code with its CodeType, SubCodeType and translations.</summary>
        Code GetCodeByID(int codeID);
        /// <summary>Inserts the code (CodeType must be set) and its translations; returns the new CodeID.</summary>
        int AddCode(Code code, ILoginUser loginUser);
        /// <summary>Saves the code and applies its translations' Action: Delete, then Update, then Insert.</summary>
        void UpdateCode(Code code, ILoginUser loginUser);
        /// <summary>Marks the code deleted.</summary>
        void DeleteCode(Code code, ILoginUser loginUser);
        ObservableCollection<QualityValueType> GetQualityValueTypes();
        ObservableCollection<OrganizationalUnit> GetOrganizationalUnits();
    }
}
