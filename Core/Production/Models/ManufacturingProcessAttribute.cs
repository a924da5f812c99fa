/*
 * Links a manufacturing process to one ExtraAttribute at a sort position, as the entries of
 * ManufacturingProcess.ProcessAttributeList; an unset SortOrder reads 0 since it is a plain int.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ManufacturingProcessAttribute : ModelBase
    {
        private int _manufacturingProcessAttributeID;
        private ExtraAttribute _extraAttribute;
        private int _sortOrder;

        public int ManufacturingProcessAttributeID { get => _manufacturingProcessAttributeID; set => SetProperty(ref _manufacturingProcessAttributeID, value); }
        public ExtraAttribute ExtraAttribute { get => _extraAttribute; set => SetProperty(ref _extraAttribute, value); }
        public int SortOrder { get => _sortOrder; set => SetProperty(ref _sortOrder, value); }
    }
}
