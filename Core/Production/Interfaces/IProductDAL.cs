/*
 * Declares data access for products and for their two kinds of attribute rows, the material
 * (product) attribute and the process attribute, returning raw DataSets, int ids or nothing. Each
 * kind has exactly three writes sharing one value list: an insert keyed by product and sales line,
 * an update of a given row id, and an update for a new sales production. Every write ends with
 * appUserID, the id of the app user doing the write. The value lists match the production
 * attribute writes of ISalesProductionDAL field for field, apart from their keys.
 */
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    /// <summary>
    /// Products, and the product-level copies of the production attributes: one row per product and sales line; the
    /// product's current attribute is its most recently written row.
    /// </summary>
    public interface IProductDAL
    {
        /// <summary>Table 0: one page of products; 1: total_row_count, filtered_row_count.</summary>
        DataSet GetProductsBySearchText(uint pageNumber, uint pageRowCount, string searchText, string productType2Code);
        /// <summary>
        /// Values come in two parallel groups, material1 and material2. Each group has type,
        /// backsheet, adhesive and vendor ids, width, height, number of colors, material width, a
        /// non-nullable CMYK flag and ten color strings. The shared adhesive, coating, paper tube
        /// and foil fields follow. Many neighbouring parameters share a type (ten strings in a row,
        /// several double? in a row), so a swapped argument still compiles; named arguments keep
        /// them in place. Nullable ids and sizes may be passed as null, while both CMYK flags must
        /// be true or false.
        /// </summary>
        int InsertProductProductAttribute(int productID, int salesLineID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID);
        /// <summary>
        /// Takes the same values as the insert, after the id of the row to rewrite, with productID
        /// and salesLineID passed again alongside it. Unlike
        /// UpdateProductProductAttributeForNewSalesProduction it returns no id, so the caller must
        /// already hold the row id it passes.
        /// </summary>
        void UpdateProductProductAttribute(int productProductAttributeID, int productID, int salesLineID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID);
        /// <summary>Leaves the stored row of another sales line as it is and writes the values to the row of this sales line (inserted when missing); returns its id.</summary>
        int UpdateProductProductAttributeForNewSalesProduction(int productProductAttributeID, int productID, int salesLineID,
            int? material1TypeID, int? material1BacksheetTypeID, int? material1AdhesiveTypeID, int? material1VendorID, double? material1Width,
            double? material1Height, int? material1NumberOfColors, double? material1MaterialWidth, bool material1ColorCMYK, string material1Color1,
            string material1Color2, string material1Color3, string material1Color4, string material1Color5, string material1Color6,
            string material1Color7, string material1Color8, string material1Color9, string material1Color10, int? material2TypeID,
            int? material2BacksheetTypeID, int? material2AdhesiveTypeID, int? material2VendorID, double? material2Width, double? material2Height,
            int? material2NumberOfColors, double? material2MaterialWidth, bool material2ColorCMYK, string material2Color1, string material2Color2,
            string material2Color3, string material2Color4, string material2Color5, string material2Color6, string material2Color7,
            string material2Color8, string material2Color9, string material2Color10, string partialAdhesiveStandard, int? coatingTypeID,
            string coatingOthers, int? paperTubeTypeID, string foilStandard, int? numberOfFoil,
            int appUserID);
        /// <summary>
        /// Process values: equipment type, cylinder phi and three cylinder sizes, scale-down rate,
        /// vertical and horizontal spacing, roll and cutting types, print width, sheets per set,
        /// arrangement and backsheet numbering text, and engraving, printing resolution and dot
        /// density ids. Every one of them is nullable or a string, so any of them can be left
        /// unset.
        /// </summary>
        int InsertProductProcessAttribute(int productID, int salesLineID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID);
        /// <summary>
        /// Takes the same values after the row id and returns nothing, like
        /// UpdateProductProductAttribute.
        /// </summary>
        void UpdateProductProcessAttribute(int productProcessAttributeID, int productID, int salesLineID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID);
        /// <summary>As UpdateProductProductAttributeForNewSalesProduction, for the process attribute.</summary>
        int UpdateProductProcessAttributeForNewSalesProduction(int productProcessAttributeID, int productID, int salesLineID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID);
    }
}
