using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IQualityCheckListDAL
    {
        /// <summary>Table 0: the list; 1: its points that are not deleted, by name.</summary>
        DataSet GetQualityCheckListByID(int qualityCheckListID);
        /// <summary>The values (not deleted) of the value types that the list's points use.</summary>
        DataTable GetQualityValues(int qualityCheckListID);
        int InsertQualityCheckList(string qualityCheckListName, string qualityCheckListDescription, int appUserID);
        void UpdateQualityCheckList(int qualityCheckListID, string qualityCheckListName, string qualityCheckListDescription, int appUserID);
        void DeleteQualityCheckList(int qualityCheckListID);
        void InsertQualityCheckListPoint(int qualityCheckListID, int qualityCheckPointID);
        void DeleteQualityCheckListPoint(int qualityCheckListID, int qualityCheckPointID);
        DataTable GetQualityCheckLists(string searchText, bool chkDelete);
        /// <summary>Table 0: the page (1-based) of lists whose name contains searchText; 1: total_row_count, filtered_row_count.</summary>
        DataSet GetQualityCheckListsByPage(uint pageNumber, uint pageRowCount, string searchText);
    }
}
