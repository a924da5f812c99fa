/*
 * Declares the production order result service contract, which has no members.
 */
namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductionOrderResultService
    {
    }
}
