/*
 * Service contract for quality check points as models. Single reads and writes take the acting
 * user, and deletion works on a collection. Two paged reads, one with search text and one without,
 * return their counts by ref.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IQualityCheckPointService
    {
        QualityCheckPoint GetQualityCheckPointByID(int qualityCheckPointID);
        int InsertQualityCheckPoint(QualityCheckPoint qualityCheckPoint, ILoginUser loginUser);
        void UpdateQualityCheckPoint(QualityCheckPoint qualityCheckPoint, ILoginUser loginUser);
        /// <summary>
        /// A single point is deleted by passing a one-item collection.
        /// </summary>
        void DeleteQualityCheckPoint(ObservableCollection<QualityCheckPoint> qualityCheckPoints, ILoginUser loginUser);
        ObservableCollection<QualityCheckPoint> GetQualityCheckPointsBySearchText(uint pageNumber, uint pageRowCount, string searchText, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
        ObservableCollection<QualityCheckPoint> GetQualityCheckPointsByFilter(uint pageNumber, uint pageRowCount, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
    }
}
