using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductQualityCheckListDAL
    {
        /// <summary>The product's row for the check type of that name (none or one): quality_check_type_id and the list's id and name.</summary>
        DataTable GetProductQualityCheckListByProduct(int productID, string qualityCheckTypeName);
        /// <summary>Writes the product's list for the check type, inserting or replacing the row.</summary>
        void SaveProductQualityCheckList(int productID, int qualityCheckTypeID, int qualityCheckListID, int appUserID);
    }
}
