/*
 * Describes a kind of quality value by ID, a required name and an optional description.
 * CodeService.GetQualityValueTypes builds these from its rows, and QualityCheckPoint and
 * QualityValue each refer to one.
 */
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Production.Models
{
    public class QualityValueType : ModelBase
    {
        private int _qualityValueTypeID;
        private string _qualityValueTypeName;
        private string _qualityValueTypeDescription;

        public int QualityValueTypeID { get => _qualityValueTypeID; set => SetProperty(ref _qualityValueTypeID, value); }
        [Required]
        public string QualityValueTypeName { get => _qualityValueTypeName; set => SetProperty(ref _qualityValueTypeName, value); }
        public string QualityValueTypeDescription { get => _qualityValueTypeDescription; set => SetProperty(ref _qualityValueTypeDescription, value); }
    }
}
