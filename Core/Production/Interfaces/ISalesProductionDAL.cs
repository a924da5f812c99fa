/*
 * Declares data access for sales productions, each tied to a sales order, sales line and product,
 * and for their production-level attribute rows. Results come back as raw DataSets, DataTables or
 * ids. The material and process attribute writes take the same value lists as IProductDAL's
 * product-level writes, keyed by salesProductionID instead of product and sales line, so values
 * can be passed across field for field. salesProductionID is nullable in the attribute reads and
 * writes and in UpdateSalesProduction.
 */
using System;
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface ISalesProductionDAL
    {
        /// <summary>
        /// Paged reads take a page number and a row count per page, both unsigned, so negative
        /// values cannot be passed.
        /// </summary>
        DataSet GetSalesLineListByPage(uint pageNumber, uint pageRowCount);
        DataSet GetSalesProductionListByPage(uint pageNumber, uint pageRowCount);
        DataSet GetSalesProductionListBySalesLine(int salesLineID);
        /// <summary>
        /// salesProductionID is nullable here but productID is not, so the product is always named
        /// even when no sales production id is given.
        /// </summary>
        DataSet GetProductionProductAttributeByProductID(int? salesProductionID, int productID);
        DataSet GetProductionProcessAttributeByProductID(int? salesProductionID, int productID);
        DataSet GetSalesProductionByProductionOrderID(int productionOrderID);
        /// <summary>
        /// Every filter is passed on each call, and fromDueDate and toDueDate are non-nullable
        /// DateTime, so an open range needs explicit boundary dates.
        /// </summary>
        DataTable GetSalesProductions(int productID, int customerID, string salesOrderNumber, DateTime fromDueDate, DateTime toDueDate);
        /// <summary>
        /// qtyRequested, dueDate and productionStatusID may be null, while the order, line and
        /// product ids must be given.
        /// </summary>
        int InsertSalesProduction(int salesOrderID, int salesLineID, int productID, double? qtyRequested, DateTime? dueDate, int? productionStatusID, int appUserID);
        /// <summary>
        /// Takes the same values as the insert, after a nullable salesProductionID.
        /// </summary>
        void UpdateSalesProduction(int? salesProductionID, int salesOrderID, int salesLineID, int productID, double? qtyRequested, DateTime? dueDate,
            int? productionStatusID, int appUserID);
        /// <summary>
        /// Takes the same material values as IProductDAL.InsertProductProductAttribute: two
        /// parallel material groups of type, backsheet, adhesive and vendor ids, sizes, color
        /// count, CMYK flag and ten color strings, then the shared fields. Neighbouring same-typed
        /// parameters let a swapped argument compile, so named arguments help keep them in place.
        /// </summary>
        int InsertProductionProductAttribute(int? salesProductionID,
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
        /// Takes the same values after the id of the row to rewrite.
        /// </summary>
        void UpdateProductionProductAttribute(int productionProductAttributeID, int? salesProductionID,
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
        /// Takes the same process values as IProductDAL.InsertProductProcessAttribute, all
        /// nullable, keyed by the nullable salesProductionID.
        /// </summary>
        int InsertProductionProcessAttribute(int? salesProductionID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID);
        /// <summary>
        /// Takes the same values after the row id to rewrite and returns nothing.
        /// </summary>
        void UpdateProductionProcessAttribute(int productionProcessAttributeID, int? salesProductionID,
            int? equipmentTypeID, double? cylinderPhi, double? cylinderSize1, double? cylinderSize2, double? cylinderSize3, double? scaleDownRate,
            double? spaceVertical, double? spaceHorizontal, int? rollTypeID, int? cuttingTypeID, double? printWidth, int? sheetPerSet,
            string arrangement, string backsheetNumbering, int? engravingTypeID, int? printingResolutionID, int? dotDensityID,
            int appUserID);
    }
}
