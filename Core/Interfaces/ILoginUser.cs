/*
 * The logged-in user's id and name, read-only; AppUser implements it.
 */
namespace BELTATRO.Core.Interfaces
{
    public interface ILoginUser
    {
        int AppUserID { get; }
        string Name { get; }
    }
}
