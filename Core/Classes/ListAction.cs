namespace BELTATRO.Core.Classes
{
    public enum ListAction
    {
        None = 0,
        Normal = 0,
        NoAction = 0,
        Unchanged = 0,
        UNCHANGED = 0,
        Notting = 0,
        Insert = 1,
        New = 1,
        NEW = 1,
        Create = 1,
        AddedNew = 1,
        Add = 1,
        Update = 2,
        UPDATE = 2,
        Modify = 2,
        UpdatedEntity = 2,
        Edit = 2,
        Delete = 3,
        DELETE = 3,
        Deleted = 3,
        Undefined = 4,
        NotSelectable = 5
    }
}
