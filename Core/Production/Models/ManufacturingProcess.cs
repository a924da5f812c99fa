/*
 * Defines one manufacturing process: name, description, type code, display color, sort position,
 * whether quality checks are required and optical inspection is available, audit dates and user,
 * and a deletion flag. It owns two lists, one of ManufacturingProcessAttribute and one of
 * ManufacturingProcessQualityAttribute, each linking the process to extra attributes.
 * ProductManufacturingProcess and ProductionOrder refer to a process through their
 * ManufacturingProcess property.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ManufacturingProcess : ModelBase
    {
        private int _manufacturingProcessID;
        private string _manufacturingProcessName;
        private string _manufacturingProcessDescription;
        private Code _manufacturingProcessType;
        private string _color;
        /// <summary>
        /// Nullable, so a process can have no position at all, unlike the int SortOrder on its
        /// attribute rows, which reads 0 when unset.
        /// </summary>
        private int? _sortOrder;
        private bool _isQualityCheckRequired;
        private bool _isOpticalInspectionAvailable;
        /// <summary>
        /// Plain DateTime values, so an unset date reads DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        private bool _deletedFlag;
        private AppUser _modifiedBy;
        /// <summary>
        /// Both lists start empty rather than null, so attributes can be added to a new process at
        /// once; adding or removing items raises the collection's own change events and does not
        /// pass through SetProperty, which runs only when a whole list is assigned.
        /// </summary>
        private ObservableCollection<ManufacturingProcessAttribute> _processAttributeList = new ObservableCollection<ManufacturingProcessAttribute>();
        private ObservableCollection<ManufacturingProcessQualityAttribute> _processQualityAttributeList = new ObservableCollection<ManufacturingProcessQualityAttribute>();

        public int ManufacturingProcessID { get => _manufacturingProcessID; set => SetProperty(ref _manufacturingProcessID, value); }
        [Required]
        public string ManufacturingProcessName { get => _manufacturingProcessName; set => SetProperty(ref _manufacturingProcessName, value); }
        public string ManufacturingProcessDescription { get => _manufacturingProcessDescription; set => SetProperty(ref _manufacturingProcessDescription, value); }
        [Required]
        public Code ManufacturingProcessType { get => _manufacturingProcessType; set => SetProperty(ref _manufacturingProcessType, value); }
        public string Color { get => _color; set => SetProperty(ref _color, value); }
        public int? SortOrder { get => _sortOrder; set => SetProperty(ref _sortOrder, value); }
        public bool IsQualityCheckRequired { get => _isQualityCheckRequired; set => SetProperty(ref _isQualityCheckRequired, value); }
        public bool IsOpticalInspectionAvailable { get => _isOpticalInspectionAvailable; set => SetProperty(ref _isOpticalInspectionAvailable, value); }
        public DateTime CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime ModifiedDate { get => _modifiedDate; set => SetProperty(ref _modifiedDate, value); }
        public bool DeletedFlag { get => _deletedFlag; set => SetProperty(ref _deletedFlag, value); }
        public AppUser ModifiedBy { get => _modifiedBy; set => SetProperty(ref _modifiedBy, value); }
        public ObservableCollection<ManufacturingProcessAttribute> ProcessAttributeList { get => _processAttributeList; set => SetProperty(ref _processAttributeList, value); }
        public ObservableCollection<ManufacturingProcessQualityAttribute> ProcessQualityAttributeList { get => _processQualityAttributeList; set => SetProperty(ref _processQualityAttributeList, value); }
    }
}
