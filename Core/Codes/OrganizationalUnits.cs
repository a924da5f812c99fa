using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Codes
{
    /// <summary>The organizational units (table organizational_unit), one shared instance filled on construction.</summary>
    public class OrganizationalUnits
    {
        public ObservableCollection<OrganizationalUnit> ListOfOrganizationalUnits { get; }

        public OrganizationalUnits(ICodeService codeService)
        {
            ListOfOrganizationalUnits = codeService.GetOrganizationalUnits();
        }
    }
}
