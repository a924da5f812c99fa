/*
 * Flat specification of a produced item's materials and finishing: two parallel material groups,
 * Material1 and Material2, each with type, backsheet and adhesive codes, a vendor, sizes, a color
 * count, a CMYK flag and ten color slots, then coating, partial adhesive, paper tube and foil
 * fields. All members are plain auto-properties, so assignments skip SetProperty.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ProductionProductAttribute : ModelBase
    {
        public int ProductionProductAttributeID { get; set; }
        public Code Material1Type { get; set; }
        public Code Material1BacksheetType { get; set; }
        public Code Material1AdhesiveType { get; set; }
        public Vendor Material1Vendor { get; set; }
        public double? Material1Width { get; set; }
        public double? Material1Height { get; set; }
        /// <summary>
        /// The color count is stored on its own; the class does not tie it to how many of the ten
        /// color slots hold text.
        /// </summary>
        public int? Material1NumberOfColors { get; set; }
        public double? Material1MaterialWidth { get; set; }
        public bool Material1ColorCMYK { get; set; }
        public string Material1Color1 { get; set; }
        public string Material1Color2 { get; set; }
        public string Material1Color3 { get; set; }
        public string Material1Color4 { get; set; }
        public string Material1Color5 { get; set; }
        public string Material1Color6 { get; set; }
        public string Material1Color7 { get; set; }
        public string Material1Color8 { get; set; }
        public string Material1Color9 { get; set; }
        public string Material1Color10 { get; set; }
        /// <summary>
        /// Material2 repeats Material1 field for field, so a change to one group's layout needs the
        /// matching change in the other.
        /// </summary>
        public Code Material2Type { get; set; }
        public Code Material2BacksheetType { get; set; }
        public Code Material2AdhesiveType { get; set; }
        public Vendor Material2Vendor { get; set; }
        public double? Material2Width { get; set; }
        public double? Material2Height { get; set; }
        public int? Material2NumberOfColors { get; set; }
        public double? Material2MaterialWidth { get; set; }
        public bool Material2ColorCMYK { get; set; }
        public string Material2Color1 { get; set; }
        public string Material2Color2 { get; set; }
        public string Material2Color3 { get; set; }
        public string Material2Color4 { get; set; }
        public string Material2Color5 { get; set; }
        public string Material2Color6 { get; set; }
        public string Material2Color7 { get; set; }
        public string Material2Color8 { get; set; }
        public string Material2Color9 { get; set; }
        public string Material2Color10 { get; set; }
        public Code CoatingType { get; set; }
        public string CoatingOthers { get; set; }
        public string PartialAdhesiveStandard { get; set; }
        public Code PaperTubeType { get; set; }
        public string FoilStandard { get; set; }
        /// <summary>
        /// Nullable, so an absent foil count stays distinct from zero.
        /// </summary>
        public int? NumberOfFoil { get; set; }
    }
}
