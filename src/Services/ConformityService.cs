/*
 * Turns DataSets returned by IConformityDAL into SalesProduction and Conformity objects, and
 * writes edited Conformity lists back through the same DAL. Integer ids in each row become objects
 * in one of two ways: through the sales order and customer services, or by searching the in-memory
 * code lists injected at construction, so those lists must already be loaded when a query runs.
 * Saving and deleting each run all their DAL calls inside one TransactionScope, driven by the
 * Action flag each Conformity carries. A list produced by GetConformities can therefore be edited
 * in place and passed back to InsertConformity or DeleteConformity.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Common.Services;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Transactions;
using System.Windows.Data;

namespace BELTATRO.Module.Production.Services
{
    public class ConformityService : ServiceBase, IConformityService, INotifyPropertyChanged
    {
        #region property changed event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region fields
        private ISalesOrderService _salesOrderService;
        private ISalesProductionService _salesProductionService;
        private ICustomerService _customerService;
        private ProductType2Codes _productType2Codes;
        private OccurrenceTypeCodes _occurrenceTypeCodes;
        private DefectiveTypeCodes _defectiveTypeCodes;
        private DisposalRecordCodes _disposalRecordCodes;
        private DefectiveReasonCodes _defectiveReasonCodes;
        private IConformityDAL _conformityDAL;
        #endregion

        #region constructors
        /// <summary>
        /// Stores the DAL, the sales order and customer services used to load related objects, and
        /// the code-list holders searched when mapping ids; a null dependency surfaces only when a
        /// method first uses it.
        /// </summary>
        public ConformityService(IConformityDAL conformityDAL, ISalesOrderService salesOrderService, ISalesProductionService salesProductionService, ICustomerService customerService, ProductType2Codes productType2Codes, OccurrenceTypeCodes occurrenceTypeCodes, DefectiveTypeCodes defectiveTypeCodes, DisposalRecordCodes disposalRecordCodes, DefectiveReasonCodes defectiveReasonCodes)
        {
            _conformityDAL = conformityDAL;
            _salesOrderService = salesOrderService;
            _salesProductionService = salesProductionService;
            _customerService = customerService;
            _productType2Codes = productType2Codes;
            _occurrenceTypeCodes = occurrenceTypeCodes;
            _defectiveTypeCodes = defectiveTypeCodes;
            _disposalRecordCodes = disposalRecordCodes;

            _defectiveReasonCodes = defectiveReasonCodes;
        }
        #endregion
        #region methods
        /// <summary>
        /// Builds one SalesProduction from a two-table result: table 0 supplies the header (id,
        /// sales order, sales line, due date) and table 1 the conformity rows. With no tables an
        /// empty SalesProduction is returned, and with only table 0 this method never assigns
        /// ConformityList.
        /// </summary>
        public SalesProduction GetConformities(int salesProductionID)
        {
            SalesProduction result = new SalesProduction();
            
            DataSet ds = _conformityDAL.GetConformities(salesProductionID);
            
            if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                // Every row of table 0 assigns the same header properties, so when several rows
                // come back the values from the last row are the ones kept.
                foreach (DataRow dr in dt.Rows)
                {
                    
                    result.SalesProductionID = dr.Field<int>("sales_production_id");
                    result.SalesOrder = _salesOrderService.GetSalesOrderByID(dr.Field<int>("sales_order_id"));
                    // The sales line is chosen from the lines of the order just loaded, so
                    // result.SalesOrder must be non-null here; List.Find gives null when no line
                    // has the row's sales_line_id.
                    result.SalesLine = result.SalesOrder.SalesLines.ToList().Find(c => c.SalesLineID == dr.Field<int>("sales_line_id"));
                    result.DueDate = dr.Field<DateTime>("due_date");
                    
                    
                }
            }
            if (ds.Tables.Count > 1)
            {
                DataTable dt = ds.Tables[1];
                result.ConformityList = new ObservableCollection<Conformity>();
                foreach (DataRow dr in dt.Rows)
                {
                    Conformity conformity = new Conformity();

                    conformity.ConformityID = dr.Field<int>("conformity_id");
                    
                    // Code lookups use List.Find, so an id with no matching entry leaves the
                    // property null instead of failing, whereas Field<int> throws
                    // InvalidCastException if the column itself is DBNull.
                    conformity.OccurrenceType = _occurrenceTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("occurrence_type_id"));
                    conformity.ConformityDate = dr.Field<DateTime>("conformity_date");
                    conformity.Qty = getDouble(dr["qty"]);
                    conformity.Price = getDouble(dr["price"]);
                    // Defective type is matched by CodeTypeID in ListOfCodeTypes, unlike the other
                    // lookups, which match CodeID in ListOfCodes.
                    conformity.DefectiveType = _defectiveTypeCodes.ListOfCodeTypes.ToList().Find(c => c.CodeTypeID == dr.Field<int>("defective_type_id"));

                    conformity.DefectiveReason = _defectiveReasonCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("defective_reason_id"));

                    conformity.Result = dr.Field<string>("result");
                    conformity.DisposalRecord = _disposalRecordCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("disposal_record_id"));
                    conformity.WorkerName = dr.Field<string>("worker_name");

                    // Each conformity gets its own CollectionViewSource over the shared reason
                    // list, so the filter delegate is set on that conformity's view and the
                    // underlying code list is not modified.
                    conformity.DefectiveReasonCollection = new CollectionViewSource { Source = _defectiveReasonCodes.ListOfCodes }.View;
                    conformity.DefectiveReasonCollection.Filter = conformity.DefectiveReasonFilter;

                    result.ConformityList.Add(conformity);
                }
            }
            return result;
        }

        /// <summary>
        /// Saves every ConformityList entry whose Action is Insert or Update; entries with any
        /// other Action are skipped, and deletions go through DeleteConformity instead.
        /// </summary>
        public void InsertConformity(SalesProduction salesProduction, ILoginUser loginUser)
        {
            // The DAL calls that enlist in this ambient transaction commit together: if any call
            // throws, Complete is never reached, and disposing the scope rolls back the rows
            // already written in this loop.
            using (TransactionScope sc = new TransactionScope())
            {
                foreach (Conformity conformity in salesProduction.ConformityList)
                {
                    if (conformity.Action == ListAction.Insert)
                    {
                        // New rows take their product and customer from the parent's sales line
                        // and order, so SalesLine and SalesOrder must be set whenever the list
                        // holds an Insert entry; updates keep the product and customer the
                        // conformity already has.
                        conformity.Product = salesProduction.SalesLine.Item;
                        conformity.Customer = salesProduction.SalesOrder.Customer;
                        conformity.SalesProduction = salesProduction;

                        _conformityDAL.InsertConformity(conformity, loginUser);
                    }
                    else if (conformity.Action == ListAction.Update)
                    {
                        // Only the back-reference to the parent is refreshed before an update.
                        conformity.SalesProduction = salesProduction;
                        _conformityDAL.UpdateConformity(conformity, loginUser);
                    }
                }
                sc.Complete();
            }
        }

        /// <summary>
        /// Removes only the entries flagged Delete, identified by ConformityID alone, with the same
        /// all-or-nothing transaction rule as InsertConformity; an empty collection completes a
        /// transaction that has no work.
        /// </summary>
        public void DeleteConformity(ObservableCollection<Conformity> conformities)
        {
            using (TransactionScope sc = new TransactionScope())
            {
                foreach (Conformity conformity in conformities)
                {
                    if (conformity.Action == ListAction.Delete)
                    {
                        _conformityDAL.DeleteConformity(conformity.ConformityID);
                    }
                }
                sc.Complete();
            }
        }


        /// <summary>
        /// Forwards every filter, sort flag and paging value unchanged to the DAL and maps the page
        /// of rows it returns into flat Conformity objects; how a null, true or false sort flag
        /// orders rows is decided by the DAL.
        /// </summary>
        public ObservableCollection<Conformity> GetConformityRecord(uint pageNumber, uint pageRowCount, DateTime fromConformityDate, DateTime toConformityDate, string salesOrderNumber
          , Code occurrenceType, Customer customer, Product product, CodeType defectiveType, Code defectiveReason, Code disposalRecord, string workerName
          , bool? sortConformityDate, Nullable<bool> sortOccurrenceType, Nullable<bool> sortCustomer, Nullable<bool> sortProductName, Nullable<bool> sortProductNumber
          , Nullable<bool> sortDefectiveType, Nullable<bool> sortDefectiveReason, Nullable<bool> sortDisposalRecord, ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            ObservableCollection<Conformity> result = new ObservableCollection<Conformity>();

            DataSet ds = _conformityDAL.GetConformityRecord(pageNumber, pageRowCount, fromConformityDate, toConformityDate, salesOrderNumber
                                  , occurrenceType, customer, product, defectiveType, defectiveReason, disposalRecord, workerName
                                  , sortConformityDate, sortOccurrenceType, sortCustomer, sortProductName, sortProductNumber
                                  , sortDefectiveType, sortDefectiveReason, sortDisposalRecord, ref numberOfTotalRows, ref numberOfFilteredRows);
            // Rows are read only when both the row table and the count table exist; otherwise an
            // empty collection is returned and the two ref counts keep whatever the DAL call left
            // in them.
            if (ds.Tables.Count > 1)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    Product prd = new Product();
                    prd.ProductID = dr.Field<int>("product_id");
                    prd.ProductNumber = dr.Field<string>("product_number");
                    prd.ProductName = dr.Field<string>("product_name");

                    Conformity conformity = new Conformity();
                    // Each row gets a new SalesProduction that holds only its sales order, Product
                    // is built from the row's own columns, and Customer is fetched per row, so a
                    // page of N rows makes N calls to each of the two services.
                    conformity.SalesProduction = new SalesProduction();
                    conformity.SalesProduction.SalesOrder = _salesOrderService.GetSalesOrderByID(dr.Field<int>("sales_order_id"));
                    conformity.ConformityDate = dr.Field<DateTime>("conformity_date");
                    conformity.OccurrenceType = _occurrenceTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("occurrence_type_id"));
                    conformity.Product = prd;
                    conformity.Customer = _customerService.GetCustomerByID(dr.Field<int>("customer_id"));
                    conformity.Qty = getDouble(dr["qty"]);
                    conformity.Price = getDouble(dr["price"]);
                    conformity.DefectiveType = _defectiveTypeCodes.ListOfCodeTypes.ToList().Find(c => c.CodeTypeID == dr.Field<int>("defective_type_id"));
                    conformity.DefectiveReason = _defectiveReasonCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("defective_reason_id"));
                    conformity.Result = dr.Field<string>("result");
                    conformity.DisposalRecord = _disposalRecordCodes.ListOfCodes.ToList().Find(c => c.CodeID == dr.Field<int>("disposal_record_id"));
                    conformity.WorkerName = dr.Field<string>("worker_name");

                    result.Add(conformity);
                }
                // Table 1 must hold at least one row, since Rows[0] throws otherwise; its int
                // counts are cast to uint, for example total_row_count 250 and filtered_row_count
                // 40 become 250u and 40u.
                DataRow dr_count = ds.Tables[1].Rows[0];
                numberOfTotalRows = (uint)dr_count.Field<int>("total_row_count");
                numberOfFilteredRows = (uint)dr_count.Field<int>("filtered_row_count");
            }
            return result;
        }

        #endregion
    }
}
