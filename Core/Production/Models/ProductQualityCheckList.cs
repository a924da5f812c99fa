/*
 * Ties a product to a quality check type and the checklist used for that type; it has no ID of its
 * own, so these three references are all it holds.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ProductQualityCheckList : ModelBase
    {
        private Product _product;
        private Code _qualityCheckType;
        private QualityCheckList _qualityCheckList;

        public Product Product { get => _product; set => SetProperty(ref _product, value); }
        public Code QualityCheckType { get => _qualityCheckType; set => SetProperty(ref _qualityCheckType, value); }
        public QualityCheckList QualityCheckList { get => _qualityCheckList; set => SetProperty(ref _qualityCheckList, value); }
    }
}
