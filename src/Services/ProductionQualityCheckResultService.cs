/*
 * Converts quality-check data from the data-access layer into observable model objects and writes
 * quality-check results back to it. The read methods that take a DataSet first build a lookup list
 * from its second table (check lists or check points), then map each row of its first table,
 * resolving ID columns against that list and against the code lists passed to the constructor. The
 * save method writes a result header and then its detail rows inside one transaction scope, using
 * the header's ID as the details' parent key. The two date-range methods return per-row tested and
 * failed quantities with a failure percentage worked out here.
 */
using BELTATRO.Core.Codes;
using BELTATRO.Core.Common.Services;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;

namespace BELTATRO.Module.Production.Services
{
    public class ProductionQualityCheckResultService : ServiceBase, IProductionQualityCheckResultService, INotifyPropertyChanged
    {
        /// <summary>
        /// These three collaborators are static, so every instance shares them and each new
        /// instance overwrites the references set by the previous one.
        /// </summary>
        static IProductionQualityCheckResultDAL _productionQualityCheckResultDAL;
        static IInventoryService _inventoryService;
        static IProductManufacturingProcessService _productManufacturingProcessService;
        /// <summary>
        /// The code-list fields are per instance and are used to turn stored ID columns back into
        /// shared code objects when rows are read.
        /// </summary>
        QualityCheckTypeCodes _qualityCheckTypeCodes;
        QualityResultTypeCodes _qualityResultTypeCodes;
        QualityValueTypes _qualityValueTypes;
        QualityResultCodes _qualityResultCodes;

        public event PropertyChangedEventHandler PropertyChanged;
        public ProductionQualityCheckResultService(IProductionQualityCheckResultDAL productionQualityCheckResultDAL, IInventoryService inventoryService, IProductManufacturingProcessService productManufacturingProcessService, QualityCheckTypeCodes qualityCheckTypeCodes, QualityResultTypeCodes qualityResultTypeCodes, QualityValueTypes qualityValueTypes, QualityResultCodes qualityResultCodes)
        {
            _productionQualityCheckResultDAL = productionQualityCheckResultDAL;
            _inventoryService = inventoryService;
            _productManufacturingProcessService = productManufacturingProcessService;
            _qualityCheckTypeCodes = qualityCheckTypeCodes;
            _qualityResultTypeCodes = qualityResultTypeCodes;
            _qualityValueTypes = qualityValueTypes;
            _qualityResultCodes = qualityResultCodes;


        }



        public ObservableCollection<ProductionQualityCheckResult> GetProductionQualityCheckResultByProductionOrder(ProductionOrder productionOrder,string qualityCheckType)
        {
            ObservableCollection<ProductionQualityCheckResult> productionQualityCheckResultList = new ObservableCollection<ProductionQualityCheckResult>();
            ObservableCollection<QualityCheckList> qualityCheckListList = new ObservableCollection<QualityCheckList>();

            DataSet dataSet = _productionQualityCheckResultDAL.GetProductionQualityCheckResultByProductionOrder(productionOrder.ProductionOrderID, qualityCheckType);
            // Table 1 holds the check lists and is read first so that each result row in table 0
            // can be linked to its check list by ID.
            DataTable checkListTable = dataSet.Tables[1];
            foreach (DataRow dr in checkListTable.Rows)
            {
                qualityCheckListList.Add(new QualityCheckList() { QualityCheckListID = dr.Field<int>("quality_check_list_id"),
                    QualityCheckListName = dr.Field<string>("quality_check_list_name"),
                    QualityCheckListDescription = dr.Field<string>("quality_check_list_description"),
                    CreatedDate = dr.Field<DateTime>("created_date"),
                    ModifiedDate = dr.Field<DateTime>("modified_date"),
                    DeletedFlag = dr.Field<bool>("deleted_flag")
                });
            }


            DataTable resultTable = dataSet.Tables[0];
            foreach (DataRow dr in resultTable.Rows)
            {
                
                productionQualityCheckResultList.Add(new ProductionQualityCheckResult()
                {
                    ProductionQualityCheckResultID = dr.Field<int>("production_quality_check_result_id"),
                    ProductionOrder = productionOrder,
                    QualityCheckType = _qualityCheckTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("quality_check_type_id")),
                    QualityCheckList = qualityCheckListList.ToList().Find(qcl => qcl.QualityCheckListID == dr.Field<int>("quality_check_list_id")),
                    QualityCheckDate = dr.Field<DateTime>("quality_check_date"),
                    SamplingQty = getDouble(dr["sampling_qty"]).Value,
                    PassedQty = getDouble(dr["passed_qty"]).Value


                    
                
                });
            }

            return productionQualityCheckResultList;

        }



        public void DeleteProductionQualityCheckResult(ProductionQualityCheckResult productionQualityCheckResult)
        {


        }


        /// <summary>
        /// Saves the header and then its details in one TransactionScope. If an exception escapes
        /// before Complete, the scope is disposed without committing, and DAL writes that enlist in
        /// the ambient transaction are rolled back. Errors surface as exceptions; this method does
        /// not write to err.
        /// </summary>
        public void SaveProductionQualityCheckResult(ProductionQualityCheckResult productionQualityCheckResult, ILoginUser loginUser, ref string err)
        {

            using (TransactionScope ts = new TransactionScope())
            {
                // For any Action other than Insert or Update, id stays the header's own ID, which
                // the detail writes then use as their parent ID.
                int id = productionQualityCheckResult.ProductionQualityCheckResultID;


                // Only Insert and Update touch the header row. For any other Action the header is
                // not written, but its details are still processed against the existing ID.
                if (productionQualityCheckResult.Action == BELTATRO.Core.Classes.ListAction.Insert)
                {
                    // The insert returns the new header key, which must be in hand before any
                    // detail is written, because every detail insert and update below passes it as
                    // the parent ID.
                    id = _productionQualityCheckResultDAL.InsertProductionQualityCheckResult(productionQualityCheckResult.ProductionOrder.ProductionOrderID, productionQualityCheckResult.QualityCheckType.CodeID,
                        productionQualityCheckResult.QualityCheckList.QualityCheckListID, productionQualityCheckResult.QualityCheckDate, productionQualityCheckResult.SamplingQty, productionQualityCheckResult.PassedQty, loginUser.AppUserID);
                }
                else if (productionQualityCheckResult.Action == BELTATRO.Core.Classes.ListAction.Update)
                {
                    id = productionQualityCheckResult.ProductionQualityCheckResultID;
                    _productionQualityCheckResultDAL.UpdateProductionQualityCheckResult(productionQualityCheckResult.ProductionQualityCheckResultID, productionQualityCheckResult.ProductionOrder.ProductionOrderID, productionQualityCheckResult.QualityCheckType.CodeID,
                        productionQualityCheckResult.QualityCheckList.QualityCheckListID, productionQualityCheckResult.QualityCheckDate, productionQualityCheckResult.SamplingQty, productionQualityCheckResult.PassedQty,
                        loginUser.AppUserID);
                    
                }

                // Each detail is handled by its own Action flag, independent of the header's flag.
                // For example, a header marked None with one detail marked Update and another
                // marked Delete writes only those two rows.
                foreach(ProductionQualityCheckResultDetails productionQualityCheckResultDetails in productionQualityCheckResult.ProductionQualityCheckResultDetailsList)
                {
                    if (productionQualityCheckResultDetails.Action == BELTATRO.Core.Classes.ListAction.Insert)
                    {
                        // The key returned by the insert is stored on the detail, so a later
                        // Update or Delete of the same object targets the new row.
                        productionQualityCheckResultDetails.ProductionQualityCheckResultDetailsID = _productionQualityCheckResultDAL.InsertProductionQualityCheckResultDetails(id, 
                            productionQualityCheckResultDetails.QualityCheckPoint.QualityCheckPointID, productionQualityCheckResultDetails.Qty, productionQualityCheckResultDetails.Value, 
                            productionQualityCheckResultDetails.QualityValue?.QualityValueID ?? 0, productionQualityCheckResultDetails.Result.CodeID, loginUser.AppUserID);

                    }
                    else if (productionQualityCheckResultDetails.Action == BELTATRO.Core.Classes.ListAction.Update)
                    {
                        _productionQualityCheckResultDAL.UpdateProductionQualityCheckResultDetails(productionQualityCheckResultDetails.ProductionQualityCheckResultDetailsID, id,
                            productionQualityCheckResultDetails.QualityCheckPoint.QualityCheckPointID,
                            productionQualityCheckResultDetails.Qty, productionQualityCheckResultDetails.Value, productionQualityCheckResultDetails.QualityValue?.QualityValueID ?? 0, productionQualityCheckResultDetails.Result.CodeID, loginUser.AppUserID);
                    }
                    else if (productionQualityCheckResultDetails.Action == BELTATRO.Core.Classes.ListAction.Delete)
                    {
                        // Delete needs only the detail's own ID and the user; the parent ID is not
                        // passed.
                        _productionQualityCheckResultDAL.DeleteProductionQualityCheckResultDetails(productionQualityCheckResultDetails.ProductionQualityCheckResultDetailsID, loginUser.AppUserID);
                    }

                }


                // These resets run only after every write has returned. An exception skips them,
                // so the Action flags still describe the pending changes. Deleted details keep
                // their mark, so the dialog then removes them from the list.
                productionQualityCheckResult.ProductionQualityCheckResultID = id;
                // Clearing the flags stops a second save of the same object from inserting its
                // rows again.
                productionQualityCheckResult.Action = BELTATRO.Core.Classes.ListAction.None;
                foreach (ProductionQualityCheckResultDetails productionQualityCheckResultDetails in productionQualityCheckResult.ProductionQualityCheckResultDetailsList.Where(d => d.Action != BELTATRO.Core.Classes.ListAction.Delete))
                    productionQualityCheckResultDetails.Action = BELTATRO.Core.Classes.ListAction.None;

                
                // Complete is the last step in the scope; only after it does disposal commit the
                // writes.
                ts.Complete();
            }
            


        }

    /// <summary>
    /// Builds an object with only PassedQty filled from the row returned for the given ID. With
    /// several rows the last one wins, and with none the object keeps its default values.
    /// </summary>
    private ProductionQualityCheckResult GetProductionQualityCheckResultByProductionQualityCheckResultID(int productionQualityCheckResultID)
        {
            DataTable dt = _productionQualityCheckResultDAL.GetProductionQualityCheckResultByProductionQualityCheckResultID(productionQualityCheckResultID);
            ProductionQualityCheckResult productionQualityCheckResult = new ProductionQualityCheckResult();
            foreach (DataRow dr in dt.Rows)
            {
                // The cell is turned into text and parsed back as a double in the current culture,
                // so a value like 12.5 round-trips as 12.5.
                productionQualityCheckResult.PassedQty = double.Parse(dr["passed_qty"].ToString());

            }


            return productionQualityCheckResult;

        }






        /// <summary>
        /// The caller supplies every available quality value, and this method narrows them per
        /// detail. Table 1 (check points) is read first so that table 0 (details) can resolve its
        /// check-point IDs.
        /// </summary>
        public ObservableCollection<ProductionQualityCheckResultDetails> GetProductionQualityCheckResultDetailsList(int productionQualityCheckResultID, ObservableCollection<QualityValue> qualityValues)
        {

            ObservableCollection<ProductionQualityCheckResultDetails> productionQualityCheckResultDetailsList = new ObservableCollection<ProductionQualityCheckResultDetails>();
            ObservableCollection<QualityCheckPoint> qualityCheckPointList = new ObservableCollection<QualityCheckPoint>();

            DataSet dataSet = _productionQualityCheckResultDAL.GetProductionQualityCheckResultDetailsList(productionQualityCheckResultID);

            DataTable checkPointTable = dataSet.Tables[1];
            foreach (DataRow dr in checkPointTable.Rows)
            {

                qualityCheckPointList.Add(new QualityCheckPoint()
                {
                    QualityCheckPointID = dr.Field<int>("quality_check_point_id"),
                    QualityCheckPointName = dr.Field<string>("quality_check_point_name"),
                    QualityCheckPointInstruction = dr.Field<string>("quality_check_point_instruction"),
                    QualityResultType = _qualityResultTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("quality_result_type_id")),
                    QualityValueType = _qualityValueTypes.ListOfQualityValueTypes.ToList().Find(c => c.QualityValueTypeID == dr.Field<int>("quality_value_type_id")),
                    ToleranceMin = getDouble(dr["tolerance_min"]),
                    ToleranceMax = getDouble(dr["tolerance_max"]),
                    CreatedDate = dr.Field<DateTime>("created_date"),
                    ModifiedDate = dr.Field<DateTime>("modified_date"),
                    DeletedFlag = dr.Field<bool>("deleted_flag")
                });


            }


            



            DataTable detailsTable = dataSet.Tables[0];
            foreach (DataRow dr in detailsTable.Rows)
            {

                // Each detail receives the service's result and result-type code lists through
                // these fields, so it can use the same shared code objects.
                productionQualityCheckResultDetailsList.Add(new ProductionQualityCheckResultDetails() { _qualityResultCodes = _qualityResultCodes, _qualityResultTypeCodes = _qualityResultTypeCodes,
                
                    QualityValues = new ObservableCollection<QualityValue>(qualityValues.Where(qv => qv.QualityValueType.QualityValueTypeID == qualityCheckPointList.ToList().Find(qcp => qcp.QualityCheckPointID == dr.Field<int>("quality_check_point_id")).QualityValueType?.QualityValueTypeID)),
                    ProductionQualityCheckResultDetailsID = dr.Field<int>("production_quality_check_result_details_id"),
                    QualityCheckPoint = qualityCheckPointList.ToList().Find(qcp => qcp.QualityCheckPointID == dr.Field<int>("quality_check_point_id")),
                    Qty = getDouble(dr["qty"]).Value,
                    Value = getDouble(dr["value"]),
                    QualityValue = qualityValues.ToList().Find(qv => qv.QualityValueID == dr.Field<int?>("quality_value_id")),

                    Result = _qualityResultCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("result_id")),
                    
                    CreatedDate = dr.Field<DateTime>("created_date"),
                    ModifiedDate = dr.Field<DateTime>("modified_date"),
                    DeletedFlag = dr.Field<bool>("deleted_flag")
                });
            }

            return productionQualityCheckResultDetailsList;

        }


        /// <summary>
        /// Each row of the first table becomes one summary entry. The failure percentage is worked
        /// out here rather than read from the row.
        /// </summary>
        public ObservableCollection<ProductionQualityResult> GetProductionQualityResultByDates(DateTime fromDate, DateTime toDate)
        {

            ObservableCollection<ProductionQualityResult> productionQualityResultList = new ObservableCollection<ProductionQualityResult>();

            DataSet dataSet = _productionQualityCheckResultDAL.GetProductionQualityResultByDates(fromDate, toDate);
            DataTable resultTable = dataSet.Tables[0];
            foreach (DataRow dr in resultTable.Rows)
            {

                productionQualityResultList.Add(new ProductionQualityResult()
                {
                    QualityCheckDate = Convert.ToDateTime(dr.Field<string>("quality_check_date")),
                    TestedQty = getDouble(dr["tested_qty"]).Value,
                    FailedQty = getDouble(dr["failed_qty"]).Value,
                    FailedPercentage = getDouble(dr["failed_qty"]).Value / getDouble(dr["tested_qty"]).Value * 100d
                });



            }

            return productionQualityResultList;
        }
        /// <summary>
        /// Same shape as the summary method, with one row per date and check point, carrying the
        /// check point's name.
        /// </summary>
        public ObservableCollection<ProductionQualityResultDetails> GetProductionQualityResultDetailsByDates(DateTime fromDate, DateTime toDate)
        {

            ObservableCollection<ProductionQualityResultDetails> productionQualityResultDetailsList = new ObservableCollection<ProductionQualityResultDetails>();

            DataSet dataSet = _productionQualityCheckResultDAL.GetProductionQualityResultDetailsByDates(fromDate, toDate);
            DataTable detailsTable = dataSet.Tables[0];
            foreach (DataRow dr in detailsTable.Rows)
            {

                productionQualityResultDetailsList.Add(new ProductionQualityResultDetails()
                {
                    QualityCheckDate = Convert.ToDateTime(dr.Field<string>("quality_check_date")),
                    QualityCheckPointName = dr.Field<string>("quality_check_point_name"),
                    TestedQty = getDouble(dr["tested_qty"]).Value,
                    FailedQty = getDouble(dr["failed_qty"]).Value,
                    FailedPercentage = getDouble(dr["failed_qty"]).Value / getDouble(dr["tested_qty"]).Value * 100d
                });



            }

            return productionQualityResultDetailsList;
        }

        /// <summary>
        /// Returns a new object holding only the result ID and passed quantity. When the table is
        /// empty, the object keeps its default values, which callers can use to tell that no result
        /// exists yet.
        /// </summary>
        public ProductionQualityCheckResult GetProductionQualityCheckResult(int productionOrderID, int qualityCheckTypeID)
        {
            ProductionQualityCheckResult productionQualityCheckResult = new ProductionQualityCheckResult();
            DataTable resultTable = _productionQualityCheckResultDAL.GetProductionQualityCheckResult(productionOrderID, qualityCheckTypeID);
            // Each row overwrites the fields, so when several rows come back the last one decides
            // the returned values.
            foreach (DataRow dr in resultTable.Rows)
            {

                
                    productionQualityCheckResult.ProductionQualityCheckResultID = dr.Field<int>("production_quality_check_result_id");

                    // A null passed_qty leaves PassedQty at its default instead of failing in the
                    // parse below.
                    if (dr.Field<decimal?>("passed_qty") != null)
                    {
                        // The decimal is formatted and parsed as text in the current culture; for
                        // example 40.5 becomes "40.5" and then 40.5.
                        productionQualityCheckResult.PassedQty = double.Parse(dr.Field<decimal?>("passed_qty").ToString());
                    }

                


            }


            return productionQualityCheckResult;
        }
        /// <summary>
        /// Reads only the first row of the returned table. It returns 0 both when no row exists and
        /// when passed_qty is null, so callers cannot tell those two cases from a stored zero.
        /// </summary>
        public double GetProductionQualityCheckResultPassedQtyByProductionOrderID(int productionOrderID, string qualityCheckType)
        {

            DataTable resultTable = _productionQualityCheckResultDAL.GetProductionQualityCheckResultPassedQtyByProductionOrderID(productionOrderID, qualityCheckType);
            if (resultTable.Rows.Count > 0)
            {

                decimal? passedQty = resultTable.Rows[0].Field<decimal?>("passed_qty");
                if (passedQty.HasValue)
                {
                    // Converts the decimal to double through its text form in the current culture,
                    // the same way as the other passed-quantity reads.
                    return double.Parse(passedQty.ToString());
                }


            }



            return 0;
        }


    }




}
