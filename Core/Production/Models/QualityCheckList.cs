/*
 * A named quality checklist with its description, audit dates, deletion flag and a collection of
 * QualityCheckPoint entries; ProductManufacturingProcess, ProductQualityCheckList, ProductionOrder
 * and ProductionQualityCheckResult all refer to it. Only the name is [Required].
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Production.Models
{
    public class QualityCheckList : ModelBase
    {
        private int _qualityCheckListID;
        private string _qualityCheckListName;
        private string _qualityCheckListDescription;
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        private bool _deletedFlag;
        /// <summary>
        /// Starts empty rather than null, so points can be added to a new checklist straight away;
        /// adding points changes only the collection, while assigning another collection goes
        /// through SetProperty.
        /// </summary>
        private ObservableCollection<QualityCheckPoint> _qualityCheckPoints = new ObservableCollection<QualityCheckPoint>();

        public int QualityCheckListID { get => _qualityCheckListID; set => SetProperty(ref _qualityCheckListID, value); }
        [Required]
        public string QualityCheckListName { get => _qualityCheckListName; set => SetProperty(ref _qualityCheckListName, value); }
        public string QualityCheckListDescription { get => _qualityCheckListDescription; set => SetProperty(ref _qualityCheckListDescription, value); }
        public DateTime CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime ModifiedDate { get => _modifiedDate; set => SetProperty(ref _modifiedDate, value); }
        public bool DeletedFlag { get => _deletedFlag; set => SetProperty(ref _deletedFlag, value); }
        public ObservableCollection<QualityCheckPoint> QualityCheckPoints { get => _qualityCheckPoints; set => SetProperty(ref _qualityCheckPoints, value); }
    }
}
