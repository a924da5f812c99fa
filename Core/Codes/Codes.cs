using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;

namespace BELTATRO.Core.Codes
{
    /// <summary>
    /// The codes of one category (a top-level code type name) and the category's sub code types. Each
    /// list fills itself on construction under its own category; GetAllCodes refills the same
    /// collections only when asked for another category, so the Code instances (compared by reference
    /// in the module) stay the same for the life of the list.
    /// </summary>
    public class Codes
    {
        private readonly ICodeService _codeService;
        private string _codeTypeName;

        public ObservableCollection<Code> ListOfCodes { get; } = new ObservableCollection<Code>();
        public ObservableCollection<CodeType> ListOfCodeTypes { get; } = new ObservableCollection<CodeType>();

        public Codes(ICodeService codeService, string codeTypeName)
        {
            _codeService = codeService;
            GetAllCodes(codeTypeName);
        }

        public void GetAllCodes(string codeTypeName)
        {
            if (codeTypeName == _codeTypeName)
                return;
            _codeTypeName = codeTypeName;
            _codeService.GetAllCodes(codeTypeName, ListOfCodeTypes, ListOfCodes);
        }
    }
}
