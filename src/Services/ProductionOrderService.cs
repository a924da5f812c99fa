/*
 * Turns the production-order data sets that the DAL returns into ProductionOrder objects, and
 * writes orders back. Every read shares one table layout: table 0 holds the orders and tables 1-5
 * the processes, equipment, workers, wood patterns and check lists they refer to. Table 6 holds
 * the product of a single order, and table 7 the row counts of a page. ToProductionOrders links
 * each order row to the objects of those tables by ID. A save inserts or updates depending on
 * whether the order has an ID yet, then marks it unchanged.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace BELTATRO.Module.Production.Services
{
    /// <summary>
    /// Production orders: the lists (all, by request, waiting for an inspection), one order, its save and delete. The status
    /// is a Code of the shared ProductionOrderStatusCodes list, so the view models can compare it by reference.
    /// </summary>
    public class ProductionOrderService : IProductionOrderService
    {
        private IProductionOrderDAL _productionOrderDAL;
        private ProductionOrderStatusCodes _productionOrderStatusCodes;

        public ProductionOrderService(IProductionOrderDAL productionOrderDAL, ProductionOrderStatusCodes productionOrderStatusCodes)
        {
            _productionOrderDAL = productionOrderDAL;
            _productionOrderStatusCodes = productionOrderStatusCodes;
        }

        public ObservableCollection<ProductionOrder> GetProductionOrdersBySalesProduction(SalesProduction salesProduction)
        {
            // Uses the same layout as the paged reads but without a counts table, so it goes
            // straight to ToProductionOrders.
            return ToProductionOrders(_productionOrderDAL.GetProductionOrdersBySalesProduction(salesProduction.SalesProductionID));
        }

        public ObservableCollection<ProductionOrder> GetProductionOrdersByFilter(uint pageNumber, uint pageRowCount, bool chkDelete, out uint numberOfTotalRows, out uint numberOfFilteredRows)
        {
            // chkDelete is passed to the DAL unchanged; the page's counts come back through ToPage
            // from table 7.
            return ToPage(_productionOrderDAL.GetProductionOrdersByFilter(pageNumber, pageRowCount, chkDelete), out numberOfTotalRows, out numberOfFilteredRows);
        }

        public ObservableCollection<ProductionOrder> GetProductionOrdersForInProductionQIByFilter(uint pageNumber, uint pageRowCount, out uint numberOfTotalRows, out uint numberOfFilteredRows)
        {
            return ToPage(_productionOrderDAL.GetProductionOrdersForInProductionQI(pageNumber, pageRowCount), out numberOfTotalRows, out numberOfFilteredRows);
        }

        public ObservableCollection<ProductionOrder> GetProductionOrdersForProductionQIByFilter(uint pageNumber, uint pageRowCount, out uint numberOfTotalRows, out uint numberOfFilteredRows)
        {
            return ToPage(_productionOrderDAL.GetProductionOrdersForProductionQI(pageNumber, pageRowCount), out numberOfTotalRows, out numberOfFilteredRows);
        }

        public ProductionOrder GetProductionOrderByID(int productionOrderID, out Product product)
        {
            DataSet ds = _productionOrderDAL.GetProductionOrderByID(productionOrderID);
            // Table 6 holds the order's product; FirstOrDefault leaves product null when that
            // table is empty.
            product = ds.Tables[6].AsEnumerable().Select(dr => new Product
            {
                ProductID = dr.Field<int>("product_id"),
                ProductNumber = dr.Field<string>("product_number"),
                ProductName = dr.Field<string>("product_name")
            }).FirstOrDefault();
            // Returns null when table 0 has no row, that is, when no order has that ID.
            return ToProductionOrders(ds).FirstOrDefault();
        }

        public void SaveProductionOrder(ProductionOrder productionOrder, int? salesProductionID, int productID, ILoginUser loginUser)
        {
            // An ID of 0 marks an order not yet stored. The insert returns the new key, which is
            // written back, so saving the same object again updates it instead of inserting it
            // twice.
            if (productionOrder.ProductionOrderID == 0)
            {
                // Optional references go through ?. and become null IDs, while
                // ManufacturingProcess and ProductionOrderStatus are read directly and must be
                // set. Only the insert takes salesProductionID, productID and the process, and
                // only the update takes the two inspection results.
                productionOrder.ProductionOrderID = _productionOrderDAL.InsertProductionOrder(salesProductionID, productID,
                    productionOrder.ManufacturingProcess.ManufacturingProcessID, productionOrder.ProcessOrder, productionOrder.IsLastProcess,
                    productionOrder.SpecialNotes, productionOrder.ProductionEquipment?.EquipmentID, productionOrder.AssignedTo?.WorkerID,
                    productionOrder.EstimatedProductionTime, productionOrder.OrderedDate, productionOrder.DueDate, productionOrder.ProductionOrderStatus.CodeID,
                    productionOrder.StartDate, productionOrder.Qty, productionOrder.QtyHalfFinished, productionOrder.IsVisionInspectionRequested,
                    productionOrder.UseIntermediateProduct, productionOrder.Notes, productionOrder.DefaultIssuingLocation?.LocationID,
                    productionOrder.DefaultReceivingLocation?.LocationID, productionOrder.WoodPattern?.WoodPatternID, loginUser.AppUserID);
            }
            else
            {
                _productionOrderDAL.UpdateProductionOrder(productionOrder.ProductionOrderID, productionOrder.ProcessOrder, productionOrder.IsLastProcess,
                    productionOrder.SpecialNotes, productionOrder.ProductionEquipment?.EquipmentID, productionOrder.AssignedTo?.WorkerID,
                    productionOrder.EstimatedProductionTime, productionOrder.OrderedDate, productionOrder.DueDate, productionOrder.ProductionOrderStatus.CodeID,
                    productionOrder.StartDate, productionOrder.Qty, productionOrder.QtyHalfFinished, productionOrder.IsVisionInspectionRequested,
                    productionOrder.Notes, productionOrder.DefaultIssuingLocation?.LocationID, productionOrder.DefaultReceivingLocation?.LocationID,
                    productionOrder.IsQualityCheckPassed, productionOrder.IsOpticalInspectionPassed, productionOrder.UseIntermediateProduct,
                    productionOrder.WoodPattern?.WoodPatternID, loginUser.AppUserID);
            }
            // Reached after either branch, so the caller's list sees the order as unchanged; a DAL
            // exception skips this line and the Action stays as it was.
            productionOrder.Action = ListAction.None;
        }

        public void DeleteProductionOrder(ProductionOrder productionOrder, ILoginUser loginUser)
        {
            // Unlike the save, this leaves the order's Action untouched.
            _productionOrderDAL.DeleteProductionOrder(productionOrder.ProductionOrderID, loginUser.AppUserID);
        }

        /// <summary>The orders of a page and, from table 7, its counts.</summary>
        private ObservableCollection<ProductionOrder> ToPage(DataSet ds, out uint numberOfTotalRows, out uint numberOfFilteredRows)
        {
            // Row 0 of table 7 must exist, or Rows[0] throws; both counts are read as int and cast
            // to uint.
            numberOfTotalRows = (uint)ds.Tables[7].Rows[0].Field<int>("total_row_count");
            numberOfFilteredRows = (uint)ds.Tables[7].Rows[0].Field<int>("filtered_row_count");
            return ToProductionOrders(ds);
        }

        /// <summary>Table 0's orders, each linked to its process, equipment, worker, wood pattern and check list of tables 1-5.</summary>
        private ObservableCollection<ProductionOrder> ToProductionOrders(DataSet ds)
        {
            // Creates one object per lookup row, shared by every order that refers to the same ID:
            // two orders on process 3 get the same ManufacturingProcess instance.
            List<ManufacturingProcess> processes = ds.Tables[1].AsEnumerable().Select(dr => new ManufacturingProcess
            {
                ManufacturingProcessID = dr.Field<int>("manufacturing_process_id"),
                ManufacturingProcessName = dr.Field<string>("manufacturing_process_name")
            }).ToList();
            List<Equipment> equipments = ds.Tables[2].AsEnumerable().Select(dr => new Equipment
            {
                EquipmentID = dr.Field<int>("equipment_id"),
                EquipmentName = dr.Field<string>("equipment_name")
            }).ToList();
            List<Worker> workers = ds.Tables[3].AsEnumerable().Select(dr => new Worker
            {
                WorkerID = dr.Field<int>("worker_id"),
                WorkerName = dr.Field<string>("worker_name")
            }).ToList();
            List<WoodPattern> woodPatterns = ds.Tables[4].AsEnumerable().Select(dr => new WoodPattern
            {
                WoodPatternID = dr.Field<int>("wood_pattern_id"),
                WoodPatternCode = dr.Field<string>("wood_pattern_code")
            }).ToList();
            List<QualityCheckList> checkLists = ds.Tables[5].AsEnumerable().Select(dr => new QualityCheckList
            {
                QualityCheckListID = dr.Field<int>("quality_check_list_id"),
                QualityCheckListName = dr.Field<string>("quality_check_list_name")
            }).ToList();

            ObservableCollection<ProductionOrder> productionOrders = new ObservableCollection<ProductionOrder>();
            // Orders keep the row order of table 0. A Find that matches nothing yields null. For
            // example, an order row whose equipment_id is DBNull gives null from Field<int?>, the
            // lifted comparison EquipmentID == null is false for every item, and so
            // ProductionEquipment is null; the same holds for worker, wood pattern and check list.
            // manufacturing_process_id and production_order_status_id are read as int, so DBNull
            // in either throws.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // For the status, ToList copies the code references, so Find returns the shared
                // Code object from the singleton list. That shared object is what lets statuses be
                // compared by reference.
                productionOrders.Add(new ProductionOrder
                {
                    ProductionOrderID = dr.Field<int>("production_order_id"),
                    ManufacturingProcess = processes.Find(m => m.ManufacturingProcessID == dr.Field<int>("manufacturing_process_id")),
                    ProcessOrder = dr.Field<int>("process_order"),
                    IsLastProcess = dr.Field<bool>("is_last_process"),
                    SpecialNotes = dr.Field<string>("special_notes"),
                    ProductionEquipment = equipments.Find(e => e.EquipmentID == dr.Field<int?>("equipment_id")),
                    AssignedTo = workers.Find(w => w.WorkerID == dr.Field<int?>("worker_id")),
                    EstimatedProductionTime = dr.Field<double?>("estimated_production_time"),
                    OrderedDate = dr.Field<DateTime?>("ordered_date"),
                    DueDate = dr.Field<DateTime?>("due_date"),
                    StartDate = dr.Field<DateTime?>("start_date"),
                    ProductionOrderStatus = _productionOrderStatusCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("production_order_status_id")),
                    Qty = dr.Field<double?>("qty"),
                    QtyHalfFinished = dr.Field<double?>("qty_half_finished"),
                    IsVisionInspectionRequested = dr.Field<bool>("is_vision_inspection_requested"),
                    UseIntermediateProduct = dr.Field<bool>("use_intermediate_product"),
                    Notes = dr.Field<string>("notes"),
                    WoodPattern = woodPatterns.Find(w => w.WoodPatternID == dr.Field<int?>("wood_pattern_id")),
                    IsQualityCheckPassed = dr.Field<bool?>("is_quality_check_passed"),
                    IsOpticalInspectionPassed = dr.Field<bool?>("is_optical_inspection_passed"),
                    QualityCheckList = checkLists.Find(l => l.QualityCheckListID == dr.Field<int?>("quality_check_list_id"))
                });
            }
            return productionOrders;
        }
    }
}
