using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Codes
{
    /// <summary>The name of a code in one culture (Culture holds the CodeName of a CultureCodes code, e.g. "en-US").</summary>
    public class CodeTranslation : ModelBase
    {
        private int _codeTranslationID;
        private string _culture;
        private string _translation;

        public int CodeTranslationID { get => _codeTranslationID; set => SetProperty(ref _codeTranslationID, value); }
        public string Culture { get => _culture; set => SetProperty(ref _culture, value); }
        public string Translation { get => _translation; set => SetProperty(ref _translation, value); }
    }
}
