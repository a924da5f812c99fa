using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Codes
{
    /// <summary>The quality value types (table quality_value_type), one shared instance filled on construction.</summary>
    public class QualityValueTypes
    {
        public ObservableCollection<QualityValueType> ListOfQualityValueTypes { get; }

        public QualityValueTypes(ICodeService codeService)
        {
            ListOfQualityValueTypes = codeService.GetQualityValueTypes();
        }
    }
}
