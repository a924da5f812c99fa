/*
 * Declares the data access for quality value types, for quality values with their is-passed flag,
 * and for each value's translations. Every write of a type or value takes the acting user's id,
 * while translation writes take none. Reads come back as DataTable or DataSet rows.
 */
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IQualityValueDAL
    {
        /// <summary>Returns 0 and inserts nothing when a type has the same name or the same non-empty description.</summary>
        int InsertQualityValueType(string qualityValueTypeName, string qualityValueTypeDescription, int appUserID);
        /// <summary>Table 0: the value; 1: its translations.</summary>
        DataSet GetQualityValueByID(int qualityValueID);
        int InsertQualityValue(int qualityValueTypeID, string qualityValueName, bool isPassed, int appUserID);
        void UpdateQualityValue(int qualityValueID, int qualityValueTypeID, string qualityValueName, bool isPassed, int appUserID);
        void DeleteQualityValue(int qualityValueID, int appUserID);
        /// <summary>
        /// cultureID may be null. Update and delete find a translation by its own id, not by its
        /// value and culture.
        /// </summary>
        int InsertQualityValueTranslation(int qualityValueID, int? cultureID, string translation);
        void UpdateQualityValueTranslation(int qualityValueTranslationID, int? cultureID, string translation);
        void DeleteQualityValueTranslation(int qualityValueTranslationID);
        DataTable GetQualityValues(int qualityValueTypeID, string searchText, bool chkDelete);
    }
}
