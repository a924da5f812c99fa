/*
 * A location record carrying nothing but its LocationID.
 */
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Distribution.Models
{
    public class Location : ModelBase
    {
        public int LocationID { get; set; }
    }
}
