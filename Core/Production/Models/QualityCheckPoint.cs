/*
 * Holds one quality check point as a bindable model, with every property reading its private field
 * and writing through the SetProperty method inherited from ModelBase. QualityCheckPointName and
 * QualityResultType carry Required, which data-annotation validation reads. The other members are
 * optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Production.Models
{
    public class QualityCheckPoint : ModelBase
    {
        private int _qualityCheckPointID;
        private string _qualityCheckPointName;
        private string _qualityCheckPointInstruction;
        private Code _qualityResultType;
        private QualityValueType _qualityValueType;
        /// <summary>
        /// Either tolerance bound may be null, and the model sets no order between ToleranceMin and
        /// ToleranceMax.
        /// </summary>
        private double? _toleranceMin;
        private double? _toleranceMax;
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        private bool _deletedFlag;

        public int QualityCheckPointID { get => _qualityCheckPointID; set => SetProperty(ref _qualityCheckPointID, value); }
        [Required]
        public string QualityCheckPointName { get => _qualityCheckPointName; set => SetProperty(ref _qualityCheckPointName, value); }
        public string QualityCheckPointInstruction { get => _qualityCheckPointInstruction; set => SetProperty(ref _qualityCheckPointInstruction, value); }
        [Required]
        public Code QualityResultType { get => _qualityResultType; set => SetProperty(ref _qualityResultType, value); }
        /// <summary>
        /// This is the same QualityValueType model that QualityValue refers to, so a check point
        /// and its values can be matched by type.
        /// </summary>
        public QualityValueType QualityValueType { get => _qualityValueType; set => SetProperty(ref _qualityValueType, value); }
        public double? ToleranceMin { get => _toleranceMin; set => SetProperty(ref _toleranceMin, value); }
        public double? ToleranceMax { get => _toleranceMax; set => SetProperty(ref _toleranceMax, value); }
        public DateTime CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime ModifiedDate { get => _modifiedDate; set => SetProperty(ref _modifiedDate, value); }
        /// <summary>
        /// Setting DeletedFlag here only stores the value on the model.
        /// </summary>
        public bool DeletedFlag { get => _deletedFlag; set => SetProperty(ref _deletedFlag, value); }
    }
}
