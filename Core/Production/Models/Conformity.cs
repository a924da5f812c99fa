/*
 * Holds one conformity record: its occurrence type and date, quantity and price, defective type
 * and reason, result text, disposal code, worker name, and the product, customer and sales
 * production it concerns. Every property routes through SetProperty, and OccurrenceType,
 * DefectiveType and DefectiveReason carry [Required] for data-annotation validation.
 * DefectiveReasonFilter has the Predicate<object> shape an ICollectionView filter takes and
 * narrows reason codes to the selected defective type.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class Conformity : ModelBase
    {
        private int _conformityID;
        private Code _occurrenceType;
        private DateTime _conformityDate;
        private double? _qty;
        private double? _price;
        private CodeType _defectiveType;
        private Code _defectiveReason;
        /// <summary>
        /// View of candidate reason codes; the model only stores it, and DefectiveReasonFilter is
        /// the predicate shaped to filter it.
        /// </summary>
        private ICollectionView _defectiveReasonCollection;
        private string _result;
        private Code _disposalRecord;
        private string _workerName;
        private Product _product;
        private Customer _customer;
        private SalesProduction _salesProduction;

        public int ConformityID { get => _conformityID; set => SetProperty(ref _conformityID, value); }
        [Required]
        public Code OccurrenceType { get => _occurrenceType; set => SetProperty(ref _occurrenceType, value); }
        public DateTime ConformityDate { get => _conformityDate; set => SetProperty(ref _conformityDate, value); }
        public double? Qty { get => _qty; set => SetProperty(ref _qty, value); }
        public double? Price { get => _price; set => SetProperty(ref _price, value); }
        [Required]
        public CodeType DefectiveType { get => _defectiveType; set => SetProperty(ref _defectiveType, value); }
        [Required]
        public Code DefectiveReason { get => _defectiveReason; set => SetProperty(ref _defectiveReason, value); }
        public ICollectionView DefectiveReasonCollection { get => _defectiveReasonCollection; set => SetProperty(ref _defectiveReasonCollection, value); }
        public string Result { get => _result; set => SetProperty(ref _result, value); }
        public Code DisposalRecord { get => _disposalRecord; set => SetProperty(ref _disposalRecord, value); }
        public string WorkerName { get => _workerName; set => SetProperty(ref _workerName, value); }
        public Product Product { get => _product; set => SetProperty(ref _product, value); }
        public Customer Customer { get => _customer; set => SetProperty(ref _customer, value); }
        public SalesProduction SalesProduction { get => _salesProduction; set => SetProperty(ref _salesProduction, value); }

        /// <summary>Keeps the reason codes of the row's defective type.</summary>
        public bool DefectiveReasonFilter(object item)
        {
            Code code = item as Code;
            // Non-Code items are rejected, and so is every item while no defective type is set, so
            // the list stays empty until a type is chosen. The type is read on each call, so the
            // outcome follows the current DefectiveType; e.g. with DefectiveType.CodeTypeID 7, a
            // code whose SubCodeTypeID is 7 passes and one with 8 does not.
            return code != null && _defectiveType != null && code.SubCodeTypeID == _defectiveType.CodeTypeID;
        }
    }
}
