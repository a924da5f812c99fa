/*
 * An organizational unit record carrying only its id.
 */
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Models
{
    public class OrganizationalUnit : ModelBase
    {
        public int OrganizationalUnitID { get; set; }
    }
}
