/*
 * Wood pattern record; its code and description are what the pattern search matches.
 */
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Distribution.Models
{
    public class WoodPattern : ModelBase
    {
        public int WoodPatternID { get; set; }
        public string WoodPatternCode { get; set; }
        public string WoodPatternDescription { get; set; }
    }
}
