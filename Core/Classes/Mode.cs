/*
 * Mode names numbered from 0; NEW and New are two separate members.
 */
namespace BELTATRO.Core.Classes
{
    public enum Mode
    {
        READ,
        NEW,
        New,
        Inquiry,
        ShowSingleItem,
        Create,
        Edit,
        ADD,
        EntityId
    }
}
