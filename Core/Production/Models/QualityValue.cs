/*
 * Models one quality value that belongs to a QualityValueType, with IsPassed stored as a plain
 * flag and a list of QualityValueTranslation entries.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Production.Models
{
    public class QualityValue : ModelBase
    {
        private int _qualityValueID;
        private string _qualityValueName;
        private QualityValueType _qualityValueType;
        private bool _isPassed;
        /// <summary>
        /// The translation list starts as an empty collection rather than null, so entries can be
        /// added at once. Assigning through the setter replaces the whole collection.
        /// </summary>
        private ObservableCollection<QualityValueTranslation> _qualityValueTranslationList = new ObservableCollection<QualityValueTranslation>();

        public int QualityValueID { get => _qualityValueID; set => SetProperty(ref _qualityValueID, value); }
        [Required]
        public string QualityValueName { get => _qualityValueName; set => SetProperty(ref _qualityValueName, value); }
        public QualityValueType QualityValueType { get => _qualityValueType; set => SetProperty(ref _qualityValueType, value); }
        public bool IsPassed { get => _isPassed; set => SetProperty(ref _isPassed, value); }
        public ObservableCollection<QualityValueTranslation> QualityValueTranslationList { get => _qualityValueTranslationList; set => SetProperty(ref _qualityValueTranslationList, value); }
    }
}
