/*
 * Service contract that reads a product's quality check list for a check type named by code, and
 * saves such a list with the acting user.
 */
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductQualityCheckListService
    {
        ProductQualityCheckList GetProductQualityCheckListByProduct(Product product, string qualityCheckTypeCodeName);
        void SaveProductionQualityCheckList(ProductQualityCheckList productQualityCheckList, ILoginUser loginUser);
    }
}
