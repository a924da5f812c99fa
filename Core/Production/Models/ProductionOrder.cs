/*
 * Represents one production order for a single manufacturing process step: the process and its
 * position, the equipment and worker assigned, ordered, due and start dates, status, quantities,
 * inspection flags and outcomes, issuing and receiving locations, a wood pattern, notes and a
 * quality checklist. ProcessOrder, IsLastProcess, SpecialNotes and QualityCheckList share names
 * with members of ProductManufacturingProcess, but nothing here copies values between the two.
 * Every property routes through SetProperty and none is marked [Required].
 */
using System;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ProductionOrder : ModelBase
    {
        private int _productionOrderID;
        private ManufacturingProcess _manufacturingProcess;
        private int _processOrder;
        private bool _isLastProcess;
        private string _specialNotes;
        private Equipment _productionEquipment;
        private Worker _assignedTo;
        private double? _estimatedProductionTime;
        /// <summary>
        /// All three dates are nullable and independent; the model does not check that the start or
        /// due date falls after the ordered date.
        /// </summary>
        private DateTime? _orderedDate;
        private DateTime? _dueDate;
        private DateTime? _startDate;
        private Code _productionOrderStatus;
        /// <summary>
        /// Qty and QtyHalfFinished are separate nullables; nothing here relates one to the other.
        /// </summary>
        private double? _qty;
        private double? _qtyHalfFinished;
        /// <summary>
        /// Plain bools that are either on or off, unlike the nullable outcome flags further down.
        /// </summary>
        private bool _isVisionInspectionRequested;
        private bool _useIntermediateProduct;
        private string _notes;
        /// <summary>
        /// Default locations for issuing and receiving stock on this order; both are plain
        /// references that may stay null.
        /// </summary>
        private Location _defaultIssuingLocation;
        private Location _defaultReceivingLocation;
        private WoodPattern _woodPattern;
        /// <summary>
        /// Three-state outcomes: null is distinct from an explicit pass (true) or fail (false), so
        /// a test for failure compares with false rather than treating null as failed.
        /// </summary>
        private bool? _isQualityCheckPassed;
        private bool? _isOpticalInspectionPassed;
        private QualityCheckList _qualityCheckList;

        public int ProductionOrderID { get => _productionOrderID; set => SetProperty(ref _productionOrderID, value); }
        public ManufacturingProcess ManufacturingProcess { get => _manufacturingProcess; set => SetProperty(ref _manufacturingProcess, value); }
        public int ProcessOrder { get => _processOrder; set => SetProperty(ref _processOrder, value); }
        public bool IsLastProcess { get => _isLastProcess; set => SetProperty(ref _isLastProcess, value); }
        public string SpecialNotes { get => _specialNotes; set => SetProperty(ref _specialNotes, value); }
        public Equipment ProductionEquipment { get => _productionEquipment; set => SetProperty(ref _productionEquipment, value); }
        public Worker AssignedTo { get => _assignedTo; set => SetProperty(ref _assignedTo, value); }
        public double? EstimatedProductionTime { get => _estimatedProductionTime; set => SetProperty(ref _estimatedProductionTime, value); }
        public DateTime? OrderedDate { get => _orderedDate; set => SetProperty(ref _orderedDate, value); }
        public DateTime? DueDate { get => _dueDate; set => SetProperty(ref _dueDate, value); }
        public DateTime? StartDate { get => _startDate; set => SetProperty(ref _startDate, value); }
        public Code ProductionOrderStatus { get => _productionOrderStatus; set => SetProperty(ref _productionOrderStatus, value); }
        public double? Qty { get => _qty; set => SetProperty(ref _qty, value); }
        public double? QtyHalfFinished { get => _qtyHalfFinished; set => SetProperty(ref _qtyHalfFinished, value); }
        public bool IsVisionInspectionRequested { get => _isVisionInspectionRequested; set => SetProperty(ref _isVisionInspectionRequested, value); }
        public bool UseIntermediateProduct { get => _useIntermediateProduct; set => SetProperty(ref _useIntermediateProduct, value); }
        public string Notes { get => _notes; set => SetProperty(ref _notes, value); }
        public Location DefaultIssuingLocation { get => _defaultIssuingLocation; set => SetProperty(ref _defaultIssuingLocation, value); }
        public Location DefaultReceivingLocation { get => _defaultReceivingLocation; set => SetProperty(ref _defaultReceivingLocation, value); }
        public WoodPattern WoodPattern { get => _woodPattern; set => SetProperty(ref _woodPattern, value); }
        public bool? IsQualityCheckPassed { get => _isQualityCheckPassed; set => SetProperty(ref _isQualityCheckPassed, value); }
        public bool? IsOpticalInspectionPassed { get => _isOpticalInspectionPassed; set => SetProperty(ref _isOpticalInspectionPassed, value); }
        public QualityCheckList QualityCheckList { get => _qualityCheckList; set => SetProperty(ref _qualityCheckList, value); }
    }
}
