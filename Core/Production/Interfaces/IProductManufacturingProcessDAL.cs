using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductManufacturingProcessDAL
    {
        /// <summary>
        /// Table 0: the product's steps; 1: their manufacturing processes; 2: the processes' attribute rows; 3: the steps' attributes;
        /// 4: the steps' consumption rows; 5: the consumed products; 6: the steps' check lists; 7: the points of those lists.
        /// </summary>
        DataSet GetProductManufacturingProcesses(int productID);
        /// <summary>Table 0: the step; 1: its process; 2: the process's attribute rows; 3: the step's attributes; 4: its consumption rows; 5: the consumed products.</summary>
        DataSet GetProductManufacturingProcessByID(int productManufacturingProcessID);
        /// <summary>The consumption rows of all the product's steps: product_id, inventory_controlled, qty.</summary>
        DataTable GetProductionBOMConsumptionByProductID(int productID);
        /// <summary>Table 0: the product's steps; 1: every manufacturing process not deleted plus those the steps use, with sort_order; 2: the steps' check lists.</summary>
        DataSet GetYKProductManufacturingProcesses(int productID);
        /// <summary>Returns the id of the product's step for the process (its values rewritten) when one exists, else of the new step.</summary>
        int InsertProductManufacturingProcess(int manufacturingProcessID, int productID, double? unitProductionQty, int? unitProductionUOMID, bool isLastProcess,
            int processOrder, string specialNotes, int? qualityCheckListID, int appUserID);
        void UpdateProductManufacturingProcess(int productManufacturingProcessID, int manufacturingProcessID, int productID, double? unitProductionQty,
            int? unitProductionUOMID, bool isLastProcess, int processOrder, string specialNotes, int? qualityCheckListID, int appUserID);
        /// <summary>Deletes the step with its attributes and consumption rows.</summary>
        void DeleteProductManufacturingProcess(int productManufacturingProcessID, int appUserID);
        /// <summary>Returns the id of the step's attribute of that sub code type (its values rewritten) when one exists, else of the new row.</summary>
        int InsertProductManufacturingProcessAttribute(int productManufacturingProcessID, int subCodeTypeID, int? processAttributeValueID,
            string processAttributeTextValue, int appUserID);
        void UpdateProductManufacturingProcessAttribute(int productManufacturingProcessAttributeID, int productManufacturingProcessID, int subCodeTypeID,
            int? processAttributeValueID, string processAttributeTextValue, int appUserID);
        void DeleteProductManufacturingProcessAttribute(int productManufacturingProcessAttributeID, int appUserID);
        int InsertProductionBOMConsumption(int productManufacturingProcessID, int bomTypeID, int productID, double qty, int appUserID);
        void UpdateProductionBOMConsumption(int productionBOMConsumptionID, int productManufacturingProcessID, int bomTypeID, int productID, double qty, int appUserID);
        void DeleteProductionBOMConsumption(int productionBOMConsumptionID, int appUserID);
    }
}
