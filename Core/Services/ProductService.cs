/*
 * Loads pages of products from IProductDAL and resolves each product's type and unit codes against
 * the ProductType1Codes, ProductType2Codes and UOMCodes lists given to the constructor. Products
 * therefore hold the Code objects from those lists instead of new copies. ToProduct is internal
 * static so that SalesOrderService can map its product rows the same way.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Production.Interfaces;

namespace BELTATRO.Core.Services
{
    public class ProductService : IProductService
    {
        private readonly IProductDAL _productDAL;
        private readonly ProductType1Codes _productType1Codes;
        private readonly ProductType2Codes _productType2Codes;
        private readonly UOMCodes _uomCodes;

        public ProductService(IProductDAL productDAL, ProductType1Codes productType1Codes, ProductType2Codes productType2Codes, UOMCodes uomCodes)
        {
            _productDAL = productDAL;
            _productType1Codes = productType1Codes;
            _productType2Codes = productType2Codes;
            _uomCodes = uomCodes;
        }

        /// <summary>A product row with its codes taken from the shared code lists.</summary>
        internal static Product ToProduct(DataRow dr, ProductType1Codes productType1Codes, ProductType2Codes productType2Codes, UOMCodes uomCodes)
        {
            // Each code is matched by ID, and an ID missing from its list gives a null code rather
            // than an error, so the lists must be loaded before products are read. A null
            // product_type2_id matches nothing and leaves ProductType2 null. A null
            // product_type1_id or uom_id fails once it is compared against a list entry.
            return new Product
            {
                ProductID = dr.Field<int>("product_id"),
                ProductNumber = dr.Field<string>("product_number"),
                ProductName = dr.Field<string>("product_name"),
                ProductDescription = dr.Field<string>("product_description"),
                ProductType1 = productType1Codes.ListOfCodes.FirstOrDefault(c => c.CodeID == dr.Field<int>("product_type1_id")),
                ProductType2 = productType2Codes.ListOfCodes.FirstOrDefault(c => c.CodeID == dr.Field<int?>("product_type2_id")),
                UOM = uomCodes.ListOfCodes.FirstOrDefault(c => c.CodeID == dr.Field<int>("uom_id")),
                UnitDecimalPoint = dr.Field<int>("unit_decimal_point")
            };
        }

        /// <summary>One page of the products whose number or name contains searchText, only of the ProductType2 code named productType2Code when given.</summary>
        public ObservableCollection<Product> GetEntitiesBySearchText(uint pageNumber, uint pageRowCount, string searchText, string productType2Code,
            ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            // Table 0 of the result holds the page of product rows, and table 1 a row with the
            // counts.
            DataSet ds = _productDAL.GetProductsBySearchText(pageNumber, pageRowCount, searchText, productType2Code);
            ObservableCollection<Product> products = new ObservableCollection<Product>();
            foreach (DataRow dr in ds.Tables[0].Rows)
                products.Add(ToProduct(dr, _productType1Codes, _productType2Codes, _uomCodes));
            // Table 1 must hold a row, or Rows[0] throws. Both counts are ints cast to uint and
            // handed back through the ref parameters, so they can describe more rows than the page
            // holds.
            numberOfTotalRows = (uint)ds.Tables[1].Rows[0].Field<int>("total_row_count");
            numberOfFilteredRows = (uint)ds.Tables[1].Rows[0].Field<int>("filtered_row_count");
            return products;
        }
    }
}
