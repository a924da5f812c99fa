/*
 * Service contract for quality values and their types. It adds a value type and reads, adds,
 * updates and deletes single values with the acting user. It lists the types, or the values of one
 * type filtered by search text and chkDelete.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IQualityValueService
    {
        int AddQualityValueType(QualityValueType qualityValueType, ILoginUser loginUser);
        QualityValue GetQualityValueByID(int qualityValueID);
        int AddQualityValue(QualityValue qualityValue, ILoginUser loginUser);
        void UpdateQualityValue(QualityValue qualityValue, ILoginUser loginUser);
        void DeleteQualityValue(QualityValue qualityValue, ILoginUser loginUser);
        ObservableCollection<QualityValueType> GetQualityValueTypes();
        ObservableCollection<QualityValue> GetQualityValues(QualityValueType qualityValueType, string searchText, bool chkDelete);
    }
}
