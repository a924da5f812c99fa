/*
 * Holds the string keys for navigation parameters and the names of regions, dialogs and commands.
 * Referencing these constants keeps every sender and receiver spelled alike.
 */
namespace BELTATRO.Core
{
    /// <summary>Names of navigation parameters, regions, dialogs and commands.</summary>
    public static class Constants
    {
        /// <summary>
        /// Each value is spelled exactly as its constant's name, so the constant and the string it
        /// stands for can be searched as one.
        /// </summary>
        public const string ConfirmationDialog = "ConfirmationDialog";
        public const string DetailList = "DetailList";
        public const string EntityCount = "EntityCount";
        public const string HashCode = "HashCode";
        public const string InformationDialog = "InformationDialog";
        public const string Message = "Message";
        public const string NewQualityValueType = "NewQualityValueType";
        public const string NewQualityValueTypeDialog = "NewQualityValueTypeDialog";
        public const string QualityValueDetails = "QualityValueDetails";
        public const string QualityValueID = "QualityValueID";
        public const string QualityValueType = "QualityValueType";
        public const string QualityValueTypes = "QualityValueTypes";
        public const string Save = "Save";
        public const string Show = "Show";
    }
}
