/*
 * Reads a page of products and writes their attribute rows through two upsert statements, one for
 * product attributes and one for process attributes, both built once when the class loads. Each
 * Insert, Update and ...ForNewSalesProduction method passes its arguments unchanged to Write, so
 * the three methods of one table run the same SQL. They differ only in their signature and in
 * whether they hand back the row id. Write binds the values with the product, sales line and user
 * ids and runs the statement as a scalar. GetProductsBySearchText is a separate paged read on the
 * product table.
 */
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    /// <summary>
    /// Products, and the product-level copies of the production attributes: one row per product and sales line, so the
    /// row of another sales line is never overwritten. Insert, Update and ...ForNewSalesProduction all write the row of
    /// the given product and sales line (inserting it when missing) and return its id.
    /// </summary>
    public class ProductDAL : DataAccess, IProductDAL
    {
        /// <summary>
        /// Built from SqlParts.ProductAttribute, the same column array that the product attribute
        /// methods later pass to Write, so the statement's columns and the bound values come from
        /// one list. The key columns product_id and sales_line_id decide which existing row a write
        /// lands on.
        /// </summary>
        private static readonly string ProductAttributeSql = SqlParts.Upsert("product_product_attribute", "product_product_attribute_id",
            "product_id, sales_line_id", SqlParts.ProductAttribute, true);
        /// <summary>
        /// Same shape as ProductAttributeSql, but over the process attribute table and
        /// SqlParts.ProcessAttribute, with the same product and sales line key. A product therefore
        /// carries one process attribute row per sales line as well.
        /// </summary>
        private static readonly string ProcessAttributeSql = SqlParts.Upsert("product_process_attribute", "product_process_attribute_id",
            "product_id, sales_line_id", SqlParts.ProcessAttribute, false);

        /// <summary>
        /// Table 0: one page (1-based) of the products (not deleted, of the ProductType2 code named productType2Code when given)
        /// whose number or name contains searchText; 1: total_row_count (of that type) and filtered_row_count.
        /// </summary>
        public DataSet GetProductsBySearchText(uint pageNumber, uint pageRowCount, string searchText, string productType2Code)
        {
            // kind is the FROM and WHERE shared by the page and the total count. coalesce turns a
            // null productType2Code into '', so null and "" both skip the type test. Otherwise
            // product_type2_id must be a code named productType2Code whose code type is
            // ProductType2: a name that exists only under another code type matches no product.
            const string kind = @"FROM product p WHERE NOT p.deleted_flag AND (coalesce(@type2::text, '') = '' OR p.product_type2_id IN
                (SELECT c.code_id FROM code c JOIN code_type t ON t.code_type_id = c.code_type_id WHERE t.code_type_name = 'ProductType2' AND c.code_name = @type2::text))";
            // Number and name are joined with a space and searched case-insensitively with ILIKE.
            // coalesce keeps a null number or name from turning the whole string null, and turns a
            // null searchText into '%%', which matches every row. Example: number A12 and name
            // Label give 'A12 Label', so searchText '2 la' matches across the space.
            const string match = "coalesce(p.product_number, '') || ' ' || coalesce(p.product_name, '') ILIKE '%' || coalesce(@searchText::text, '') || '%'";
            // The search condition applies to the paged rows and the filtered count, while kind
            // alone is passed last for the total. Ordering by product_number, with product_id
            // breaking ties, keeps products with equal numbers in a fixed order from one page to
            // the next.
            return GetDataSet(SqlParts.Page(SqlParts.Product, kind + " AND " + match, "p.product_number, p.product_id", kind),
                SqlParts.PageParameters(pageNumber, pageRowCount, "type2", productType2Code, "searchText", searchText));
        }

        /// <summary>
        /// Shared body of every write in this class. It binds the caller's values against columns,
        /// adds product_id, sales_line_id and app_user_id, and returns the statement's single
        /// result as the row id. values must follow the order of columns, since both go to
        /// SqlParts.Parameters side by side.
        /// </summary>
        private static int Write(string sql, string[] columns, int productID, int salesLineID, int appUserID, params object[] values)
        {
            // The (int) cast unboxes the scalar, so the statement must return an int. A null
            // result throws instead of giving 0.
            return (int)ExecuteScalar(sql, SqlParts.Parameters(columns, values, "product_id", productID, "sales_line_id", salesLineID, "app_user_id", appUserID));
        }

        /// <summary>
        /// The arguments after the two keys are forwarded by position. Swapping two arguments of
        /// the same type, such as material1Width and material1Height, writes each into the other's
        /// column with no error.
        /// </summary>
        public int InsertProductProductAttribute(int productID, int salesLineID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID)
        {
            // Material 1 fields come first, then the material 2 fields in the same sequence, then
            // the partial adhesive, coating, paper tube and foil fields. This sequence has to stay
            // in step with SqlParts.ProductAttribute.
            return Write(ProductAttributeSql, SqlParts.ProductAttribute, productID, salesLineID, appUserID,
                material1TypeID, material1BacksheetTypeID, material1AdhesiveTypeID, material1VendorID, material1Width, material1Height,
                material1NumberOfColors, material1MaterialWidth, material1ColorCMYK, material1Color1, material1Color2, material1Color3,
                material1Color4, material1Color5, material1Color6, material1Color7, material1Color8, material1Color9, material1Color10,
                material2TypeID, material2BacksheetTypeID, material2AdhesiveTypeID, material2VendorID, material2Width, material2Height,
                material2NumberOfColors, material2MaterialWidth, material2ColorCMYK, material2Color1, material2Color2, material2Color3,
                material2Color4, material2Color5, material2Color6, material2Color7, material2Color8, material2Color9, material2Color10,
                partialAdhesiveStandard, coatingTypeID, coatingOthers, paperTubeTypeID, foilStandard, numberOfFoil);
        }

        /// <summary>
        /// Runs the same statement as InsertProductProductAttribute, so it writes the row found by
        /// productID and salesLineID. For a sales line that has no row yet, the call inserts one.
        /// </summary>
        public void UpdateProductProductAttribute(int productProductAttributeID, int productID, int salesLineID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID)
        {
            // The id that Write returns is not passed back here. Callers that need it use
            // UpdateProductProductAttributeForNewSalesProduction, which runs the same write.
            Write(ProductAttributeSql, SqlParts.ProductAttribute, productID, salesLineID, appUserID,
                material1TypeID, material1BacksheetTypeID, material1AdhesiveTypeID, material1VendorID, material1Width, material1Height,
                material1NumberOfColors, material1MaterialWidth, material1ColorCMYK, material1Color1, material1Color2, material1Color3,
                material1Color4, material1Color5, material1Color6, material1Color7, material1Color8, material1Color9, material1Color10,
                material2TypeID, material2BacksheetTypeID, material2AdhesiveTypeID, material2VendorID, material2Width, material2Height,
                material2NumberOfColors, material2MaterialWidth, material2ColorCMYK, material2Color1, material2Color2, material2Color3,
                material2Color4, material2Color5, material2Color6, material2Color7, material2Color8, material2Color9, material2Color10,
                partialAdhesiveStandard, coatingTypeID, coatingOthers, paperTubeTypeID, foilStandard, numberOfFoil);
        }

        /// <summary>
        /// Same statement and arguments as the insert, returning the id of the product and sales
        /// line's row. When salesLineID names a sales line without a row, the returned id is that
        /// of the row just inserted.
        /// </summary>
        public int UpdateProductProductAttributeForNewSalesProduction(int productProductAttributeID, int productID, int salesLineID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID)
        {
            // Values follow the product attribute column order, as in
            // InsertProductProductAttribute.
            return Write(ProductAttributeSql, SqlParts.ProductAttribute, productID, salesLineID, appUserID,
                material1TypeID, material1BacksheetTypeID, material1AdhesiveTypeID, material1VendorID, material1Width, material1Height,
                material1NumberOfColors, material1MaterialWidth, material1ColorCMYK, material1Color1, material1Color2, material1Color3,
                material1Color4, material1Color5, material1Color6, material1Color7, material1Color8, material1Color9, material1Color10,
                material2TypeID, material2BacksheetTypeID, material2AdhesiveTypeID, material2VendorID, material2Width, material2Height,
                material2NumberOfColors, material2MaterialWidth, material2ColorCMYK, material2Color1, material2Color2, material2Color3,
                material2Color4, material2Color5, material2Color6, material2Color7, material2Color8, material2Color9, material2Color10,
                partialAdhesiveStandard, coatingTypeID, coatingOthers, paperTubeTypeID, foilStandard, numberOfFoil);
        }

        /// <summary>
        /// Process attribute counterpart of InsertProductProductAttribute: it writes the row keyed
        /// by productID and salesLineID in the process attribute table and returns that row's id.
        /// </summary>
        public int InsertProductProcessAttribute(int productID, int salesLineID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID)
        {
            // Equipment, cylinder sizes, scale and spacing, roll and cutting types, print width,
            // sheets per set and layout come first, then engraving, resolution and dot density.
            // This order must match SqlParts.ProcessAttribute.
            return Write(ProcessAttributeSql, SqlParts.ProcessAttribute, productID, salesLineID, appUserID,
                equipmentTypeID, cylinderPhi, cylinderSize1, cylinderSize2, cylinderSize3, scaleDownRate, spaceVertical, spaceHorizontal, rollTypeID,
                cuttingTypeID, printWidth, sheetPerSet, arrangement, backsheetNumbering, engravingTypeID, printingResolutionID, dotDensityID);
        }

        /// <summary>
        /// Runs the same statement as InsertProductProcessAttribute, so the row written is the one
        /// for productID and salesLineID, inserted if missing. The id from Write is not passed
        /// back.
        /// </summary>
        public void UpdateProductProcessAttribute(int productProcessAttributeID, int productID, int salesLineID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID)
        {
            Write(ProcessAttributeSql, SqlParts.ProcessAttribute, productID, salesLineID, appUserID,
                equipmentTypeID, cylinderPhi, cylinderSize1, cylinderSize2, cylinderSize3, scaleDownRate, spaceVertical, spaceHorizontal, rollTypeID,
                cuttingTypeID, printWidth, sheetPerSet, arrangement, backsheetNumbering, engravingTypeID, printingResolutionID, dotDensityID);
        }

        /// <summary>
        /// Identical to InsertProductProcessAttribute apart from its signature. It returns the id
        /// of the product and sales line's row, whether that row is new or already existed.
        /// </summary>
        public int UpdateProductProcessAttributeForNewSalesProduction(int productProcessAttributeID, int productID, int salesLineID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID)
        {
            return Write(ProcessAttributeSql, SqlParts.ProcessAttribute, productID, salesLineID, appUserID,
                equipmentTypeID, cylinderPhi, cylinderSize1, cylinderSize2, cylinderSize3, scaleDownRate, spaceVertical, spaceHorizontal, rollTypeID,
                cuttingTypeID, printWidth, sheetPerSet, arrangement, backsheetNumbering, engravingTypeID, printingResolutionID, dotDensityID);
        }
    }
}
