/*
 * Models a code with an ID, a required name, its category, an optional sub category and its
 * translations. As a ModelBase, any setter change after IsInitialized marks it Update, and
 * ValidateProperties reports a null or empty CodeName.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Codes
{
    /// <summary>One code of a category (its CodeType), optionally grouped under a sub code type.</summary>
    public class Code : ModelBase
    {
        private int _codeID;
        private string _codeName;
        private CodeType _codeType;
        private CodeType _subCodeType;

        public int CodeID { get => _codeID; set => SetProperty(ref _codeID, value); }
        [Required]
        public string CodeName { get => _codeName; set => SetProperty(ref _codeName, value); }
        public CodeType CodeType { get => _codeType; set => SetProperty(ref _codeType, value); }
        public CodeType SubCodeType { get => _subCodeType; set => SetProperty(ref _subCodeType, value); }
        /// <summary>
        /// Both are derived from SubCodeType and are null when no sub code type is set.
        /// </summary>
        public int? SubCodeTypeID { get => _subCodeType?.CodeTypeID; }
        public string SubCodeTypeName { get => _subCodeType?.CodeTypeName; }
        /// <summary>
        /// The collection instance never changes; adding translations raises no PropertyChanged, so
        /// it does not mark the code Update.
        /// </summary>
        public ObservableCollection<CodeTranslation> CodeTranslationList { get; } = new ObservableCollection<CodeTranslation>();
    }
}
