using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;

namespace BELTATRO.Core.Codes
{
    /// <summary>
    /// The codes of one category (a top-level code type name) and the category's sub code types. Each
    /// list fills itself once, on construction under its own category, so the Code instances (compared
    /// by reference in the module) stay the same for the life of the list.
    /// </summary>
    public class Codes
    {
        public ObservableCollection<Code> ListOfCodes { get; } = new ObservableCollection<Code>();
        public ObservableCollection<CodeType> ListOfCodeTypes { get; } = new ObservableCollection<CodeType>();

        public Codes(ICodeService codeService, string codeTypeName)
        {
            codeService.GetAllCodes(codeTypeName, ListOfCodeTypes, ListOfCodes);
        }

        /// <summary>The module calls this with the list's own category, which the list already holds.</summary>
        public void GetAllCodes(string codeTypeName)
        {
        }
    }
}
