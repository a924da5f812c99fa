namespace BELTATRO.Core.Classes
{
    /// <summary>Opaque handle of a window opened by ShowManaged, handed back to Activate.</summary>
    public class WindowToken
    {
    }
}
