using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System.Data;
using System.Linq;

namespace BELTATRO.Module.Production.Services
{
    /// <summary>A product's check list per quality check type (one row per product and type).</summary>
    public class ProductQualityCheckListService : IProductQualityCheckListService
    {
        private IProductQualityCheckListDAL _productQualityCheckListDAL;
        private QualityCheckTypeCodes _qualityCheckTypeCodes;

        public ProductQualityCheckListService(IProductQualityCheckListDAL productQualityCheckListDAL, QualityCheckTypeCodes qualityCheckTypeCodes)
        {
            _productQualityCheckListDAL = productQualityCheckListDAL;
            _qualityCheckTypeCodes = qualityCheckTypeCodes;
        }

        /// <summary>The product's list of the check type of that code name, or null when none is assigned.</summary>
        public ProductQualityCheckList GetProductQualityCheckListByProduct(Product product, string qualityCheckTypeCodeName)
        {
            DataTable dt = _productQualityCheckListDAL.GetProductQualityCheckListByProduct(product.ProductID, qualityCheckTypeCodeName);
            if (dt.Rows.Count == 0)
                return null;
            DataRow dr = dt.Rows[0];
            return new ProductQualityCheckList
            {
                Product = product,
                QualityCheckType = _qualityCheckTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("quality_check_type_id")),
                QualityCheckList = new QualityCheckList
                {
                    QualityCheckListID = dr.Field<int>("quality_check_list_id"),
                    QualityCheckListName = dr.Field<string>("quality_check_list_name")
                }
            };
        }

        /// <summary>Inserts the product's row for the type or replaces its list, whatever the Action; the record is then unchanged.</summary>
        public void SaveProductionQualityCheckList(ProductQualityCheckList productQualityCheckList, ILoginUser loginUser)
        {
            _productQualityCheckListDAL.SaveProductQualityCheckList(productQualityCheckList.Product.ProductID, productQualityCheckList.QualityCheckType.CodeID,
                productQualityCheckList.QualityCheckList.QualityCheckListID, loginUser.AppUserID);
            productQualityCheckList.Action = ListAction.None;
        }
    }
}
