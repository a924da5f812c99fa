namespace BELTATRO.Core.Classes
{
    public enum Mode
    {
        READ,
        NEW,
        New,
        create = New,
        Inquiry,
        ShowSingleItem,
        modify = ShowSingleItem,
        Create,
        Edit,
        ADD,
        EntityId
    }
}
