/*
 * Declares a service interface with no members.
 */
namespace BELTATRO.Core.Interfaces
{
    public interface IPrivilegeService
    {
    }
}
