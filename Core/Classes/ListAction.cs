/*
 * Per-row list state kept in ModelBase.Action; tracked edits turn None into Update.
 */
namespace BELTATRO.Core.Classes
{
    public enum ListAction
    {
        None = 0,
        Insert = 1,
        Update = 2,
        Delete = 3,
        Undefined = 4,
        NotSelectable = 5
    }
}
