/*
 * Same shape as ManufacturingProcessAttribute but fills
 * ManufacturingProcess.ProcessQualityAttributeList, pairing the process with an ExtraAttribute for
 * quality checks at a sort position that reads 0 when unset.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ManufacturingProcessQualityAttribute : ModelBase
    {
        private int _manufacturingProcessQualityAttributeID;
        private ExtraAttribute _extraAttribute;
        private int _sortOrder;

        public int ManufacturingProcessQualityAttributeID { get => _manufacturingProcessQualityAttributeID; set => SetProperty(ref _manufacturingProcessQualityAttributeID, value); }
        public ExtraAttribute ExtraAttribute { get => _extraAttribute; set => SetProperty(ref _extraAttribute, value); }
        public int SortOrder { get => _sortOrder; set => SetProperty(ref _sortOrder, value); }
    }
}
