/*
 * Describes one piece of production equipment: code and name, description, manufacturer and model,
 * acquisition date, size and weight with their units, an IP address string, a status code, a
 * deletion flag and the user who last modified it. Every property routes through SetProperty;
 * EquipmentCode, EquipmentName and EquipmentStatus carry [Required] for data-annotation
 * validation, and the numeric measures and acquisition date are nullable so they can stay unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Production.Models
{
    public class Equipment : ModelBase
    {
        private int _equipmentID;
        private string _equipmentCode;
        private string _equipmentName;
        private string _equipmentDescription;
        private string _manufacturer;
        private string _model;
        private DateTime? _acquisitionDate;
        /// <summary>
        /// Width, height and depth share the single unit in SizeUOM, while weight has its own
        /// WeightUOM; each number is meaningful only together with its unit code.
        /// </summary>
        private double? _width;
        private double? _height;
        private double? _depth;
        private Code _sizeUOM;
        private double? _weight;
        private Code _weightUOM;
        /// <summary>
        /// Kept as free text; nothing in this class checks its format.
        /// </summary>
        private string _iPAddress;
        private Code _equipmentStatus;
        private bool _deletedFlag;
        private AppUser _modifiedBy;

        public int EquipmentID { get => _equipmentID; set => SetProperty(ref _equipmentID, value); }
        [Required]
        public string EquipmentCode { get => _equipmentCode; set => SetProperty(ref _equipmentCode, value); }
        [Required]
        public string EquipmentName { get => _equipmentName; set => SetProperty(ref _equipmentName, value); }
        public string EquipmentDescription { get => _equipmentDescription; set => SetProperty(ref _equipmentDescription, value); }
        public string Manufacturer { get => _manufacturer; set => SetProperty(ref _manufacturer, value); }
        public string Model { get => _model; set => SetProperty(ref _model, value); }
        public DateTime? AcquisitionDate { get => _acquisitionDate; set => SetProperty(ref _acquisitionDate, value); }
        public double? Width { get => _width; set => SetProperty(ref _width, value); }
        public double? Height { get => _height; set => SetProperty(ref _height, value); }
        public double? Depth { get => _depth; set => SetProperty(ref _depth, value); }
        public Code SizeUOM { get => _sizeUOM; set => SetProperty(ref _sizeUOM, value); }
        public double? Weight { get => _weight; set => SetProperty(ref _weight, value); }
        public Code WeightUOM { get => _weightUOM; set => SetProperty(ref _weightUOM, value); }
        public string IPAddress { get => _iPAddress; set => SetProperty(ref _iPAddress, value); }
        [Required]
        public Code EquipmentStatus { get => _equipmentStatus; set => SetProperty(ref _equipmentStatus, value); }
        /// <summary>
        /// The model only carries the flag; it does not hide or filter flagged equipment itself.
        /// </summary>
        public bool DeletedFlag { get => _deletedFlag; set => SetProperty(ref _deletedFlag, value); }
        public AppUser ModifiedBy { get => _modifiedBy; set => SetProperty(ref _modifiedBy, value); }
    }
}
