/*
 * Header of one quality inspection of a production order: the check type, the checklist used, the
 * date, the sampled and passed quantities, and the detail lines holding each check point's result.
 * Every member but the detail list routes through SetProperty.
 */
using System;
using System.Collections.ObjectModel;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Production.Models
{
    public class ProductionQualityCheckResult : ModelBase
    {
        private int _productionQualityCheckResultID;
        private ProductionOrder _productionOrder;
        private Code _qualityCheckType;
        private QualityCheckList _qualityCheckList;
        private DateTime _qualityCheckDate;
        /// <summary>
        /// Plain doubles set independently; PassedQty is not computed here from the detail lines'
        /// Result codes.
        /// </summary>
        private double _samplingQty;
        private double _passedQty;
        /// <summary>
        /// Starts as an empty collection, so detail lines can be added before any reload; adding
        /// items changes only the collection, not this model's properties.
        /// </summary>
        private ObservableCollection<ProductionQualityCheckResultDetails> _productionQualityCheckResultDetailsList = new ObservableCollection<ProductionQualityCheckResultDetails>();

        public int ProductionQualityCheckResultID { get => _productionQualityCheckResultID; set => SetProperty(ref _productionQualityCheckResultID, value); }
        public ProductionOrder ProductionOrder { get => _productionOrder; set => SetProperty(ref _productionOrder, value); }
        public Code QualityCheckType { get => _qualityCheckType; set => SetProperty(ref _qualityCheckType, value); }
        public QualityCheckList QualityCheckList { get => _qualityCheckList; set => SetProperty(ref _qualityCheckList, value); }
        public DateTime QualityCheckDate { get => _qualityCheckDate; set => SetProperty(ref _qualityCheckDate, value); }
        public double SamplingQty { get => _samplingQty; set => SetProperty(ref _samplingQty, value); }
        public double PassedQty { get => _passedQty; set => SetProperty(ref _passedQty, value); }
        /// <summary>Replacing the lines (a reload on "Show details") raises no change, so it does not mark the inspection Update.</summary>
        public ObservableCollection<ProductionQualityCheckResultDetails> ProductionQualityCheckResultDetailsList { get => _productionQualityCheckResultDetailsList; set => _productionQualityCheckResultDetailsList = value; }
    }
}
