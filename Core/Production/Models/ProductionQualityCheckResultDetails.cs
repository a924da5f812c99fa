/*
 * Holds one check point's result within a quality inspection: the point checked, quantity, either
 * a measured value or a chosen QualityValue, the selectable values, the pass or fail result code,
 * and audit fields. Setting Value or QualityValue recomputes Result through SetResult, but only
 * once the caller has filled the public _qualityResultCodes field with the code list to pick from.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Production.Models
{
    public class ProductionQualityCheckResultDetails : ModelBase
    {
        private int _productionQualityCheckResultDetailsID;
        private QualityCheckPoint _qualityCheckPoint;
        private double _qty;
        private double? _value;
        private QualityValue _qualityValue;
        private ObservableCollection<QualityValue> _qualityValues;
        private Code _result;
        private bool _isOriginal;
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        private bool _deletedFlag;

        public int ProductionQualityCheckResultDetailsID { get => _productionQualityCheckResultDetailsID; set => SetProperty(ref _productionQualityCheckResultDetailsID, value); }
        public QualityCheckPoint QualityCheckPoint { get => _qualityCheckPoint; set => SetProperty(ref _qualityCheckPoint, value); }
        public double Qty { get => _qty; set => SetProperty(ref _qty, value); }
        /// <summary>
        /// SetResult runs only when SetProperty returns true, so a Result set by hand survives any
        /// assignment for which it returns false.
        /// </summary>
        public double? Value { get => _value; set { if (SetProperty(ref _value, value)) SetResult(); } }
        public QualityValue QualityValue { get => _qualityValue; set { if (SetProperty(ref _qualityValue, value)) SetResult(); } }
        public ObservableCollection<QualityValue> QualityValues { get => _qualityValues; set => SetProperty(ref _qualityValues, value); }
        [Required]
        public Code Result { get => _result; set => SetProperty(ref _result, value); }
        public bool IsOriginal { get => _isOriginal; set => SetProperty(ref _isOriginal, value); }
        public DateTime CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime ModifiedDate { get => _modifiedDate; set => SetProperty(ref _modifiedDate, value); }
        public bool DeletedFlag { get => _deletedFlag; set => SetProperty(ref _deletedFlag, value); }

        /// <summary>
        /// Set this before Value or QualityValue for the automatic result to take effect; while it
        /// is null SetResult does nothing.
        /// </summary>
        public QualityResultCodes _qualityResultCodes;
        public QualityResultTypeCodes _qualityResultTypeCodes;

        /// <summary>
        /// The result follows what is entered: a chosen value passes when it is a passing value, a measured
        /// value when it lies within the check point's tolerances.
        /// </summary>
        private void SetResult()
        {
            // With both inputs null the method returns early and leaves Result as it was, so
            // clearing the entry does not reset it.
            if (_qualityResultCodes == null || (_qualityValue == null && _value == null))
                return;
            // A chosen value wins over a measured one. Lifted comparisons are false when a bound
            // or the check point is null, so a missing bound never fails: with min 2 and max 5, a
            // value of 5 passes and 5.1 fails.
            bool passed = _qualityValue != null ? _qualityValue.IsPassed
                : !(_value < _qualityCheckPoint?.ToleranceMin) && !(_value > _qualityCheckPoint?.ToleranceMax);
            // Matches by CodeName; if the list has no such name, FirstOrDefault yields null and
            // Result becomes null.
            Result = _qualityResultCodes.ListOfCodes.FirstOrDefault(c => c.CodeName == (passed ? "Passed" : "Failed"));
        }
    }
}
