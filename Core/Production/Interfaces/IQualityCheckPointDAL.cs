/*
 * Declares data access for quality check points: a read by id, an insert returning an int, an
 * update and a delete that take appUserID, and a paged search. Each point carries a name, an
 * instruction, a result type id, a value type id and optional tolerances.
 */
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IQualityCheckPointDAL
    {
        DataTable GetQualityCheckPointByID(int qualityCheckPointID);
        /// <summary>
        /// toleranceMin and toleranceMax are separately nullable, so one bound can be stored
        /// without the other.
        /// </summary>
        int InsertQualityCheckPoint(string qualityCheckPointName, string qualityCheckPointInstruction, int qualityResultTypeID, int qualityValueTypeID,
            double? toleranceMin, double? toleranceMax, int appUserID);
        void UpdateQualityCheckPoint(int qualityCheckPointID, string qualityCheckPointName, string qualityCheckPointInstruction, int qualityResultTypeID,
            int qualityValueTypeID, double? toleranceMin, double? toleranceMax, int appUserID);
        void DeleteQualityCheckPoint(int qualityCheckPointID, int appUserID);
        /// <summary>Table 0: the page (1-based) of points whose name contains searchText (null for all); 1: total_row_count, filtered_row_count.</summary>
        DataSet GetQualityCheckPoints(uint pageNumber, uint pageRowCount, string searchText);
    }
}
