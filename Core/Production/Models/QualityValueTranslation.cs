/*
 * Pairs a translation string with a culture given as a Code, under its own ID. QualityValue keeps
 * a list of these.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Production.Models
{
    public class QualityValueTranslation : ModelBase
    {
        private int _qualityValueTranslationID;
        private Code _culture;
        private string _translation;

        public int QualityValueTranslationID { get => _qualityValueTranslationID; set => SetProperty(ref _qualityValueTranslationID, value); }
        /// <summary>
        /// Culture is a Code here, while CodeService fills CodeTranslation.Culture from a string
        /// column.
        /// </summary>
        public Code Culture { get => _culture; set => SetProperty(ref _culture, value); }
        public string Translation { get => _translation; set => SetProperty(ref _translation, value); }
    }
}
