/*
 * Declares a service interface with no members.
 */
namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface IInventoryService
    {
    }
}
