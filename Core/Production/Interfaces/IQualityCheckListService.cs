/*
 * Service contract for quality check lists as models. It reads one list by id and the quality
 * values of a list, and adds, updates and deletes lists. Lists can be fetched filtered by search
 * text and chkDelete, or by page.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IQualityCheckListService
    {
        QualityCheckList GetQualityCheckListByID(int qualityCheckListID);
        ObservableCollection<QualityValue> GetQualityValues(int qualityCheckListID);
        int AddQualityCheckList(QualityCheckList qualityCheckList, ILoginUser loginUser);
        void UpdateQualityCheckList(QualityCheckList qualityCheckList, ILoginUser loginUser);
        /// <summary>
        /// Unlike add and update, delete takes no login user.
        /// </summary>
        void DeleteQualityCheckList(int qualityCheckListID);
        ObservableCollection<QualityCheckList> GetQualityCheckLists(string searchText, bool chkDelete);
        /// <summary>
        /// Both counts return through ref, so the caller's variables must be assigned first.
        /// </summary>
        ObservableCollection<QualityCheckList> GetQualityCheckListsByPageAndSearchText(uint pageNumber, uint pageRowCount, string searchText, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
    }
}
