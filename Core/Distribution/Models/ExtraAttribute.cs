/*
 * Describes an extra attribute whose value type is a Code rather than an id. NumberOfLines and
 * DecimalPosition are nullable, so they may be left unset. Translation is a single string, not a
 * list of CodeTranslation.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Distribution.Models
{
    public class ExtraAttribute : ModelBase
    {
        public int ExtraAttributeID { get; set; }
        public string ExtraAttributeName { get; set; }
        public string ExtraAttributeDescription { get; set; }
        public string Translation { get; set; }
        public Code ExtraAttributeValueType { get; set; }
        public int? NumberOfLines { get; set; }
        public int? DecimalPosition { get; set; }
        public bool CheckBoxDefaultValue { get; set; }
    }
}
