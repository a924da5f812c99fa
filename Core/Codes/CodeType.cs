using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Codes
{
    /// <summary>A category of codes, or a sub code type under a category (ParentCodeTypeID in the database).</summary>
    public class CodeType : ModelBase
    {
        public int CodeTypeID { get; set; }
        public string CodeTypeName { get; set; }
    }
}
