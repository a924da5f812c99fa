/*
 * Flat set of production process settings: equipment type, cylinder measures, scale-down rate,
 * print width, vertical and horizontal spacing, roll and cutting types, sheets per set,
 * arrangement, backsheet numbering, engraving type, printing resolution and dot density. Its plain
 * auto-properties skip SetProperty on assignment.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Production.Models
{
    public class ProductionProcessAttribute : ModelBase
    {
        public int ProductionProcessAttributeID { get; set; }
        public Code EquipmentType { get; set; }
        public double? CylinderPhi { get; set; }
        public double? CylinderSize1 { get; set; }
        public double? CylinderSize2 { get; set; }
        public double? CylinderSize3 { get; set; }
        public double? ScaleDownRate { get; set; }
        public double? PrintWidth { get; set; }
        public double? SpaceVertical { get; set; }
        public double? SpaceHorizontal { get; set; }
        public Code RollType { get; set; }
        public Code CuttingType { get; set; }
        public int? SheetPerSet { get; set; }
        public string Arrangement { get; set; }
        public string BacksheetNumbering { get; set; }
        public Code EngravingType { get; set; }
        public Code PrintingResolution { get; set; }
        public Code DotDensity { get; set; }
    }
}
