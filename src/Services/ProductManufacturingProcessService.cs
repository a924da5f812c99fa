/*
 * Turns the DataSets and tables from a production data-access object into linked object graphs of
 * a product's manufacturing steps, and writes edited lists back through the same object. Each
 * loader first builds the rows that others point to (processes, check lists, consumed products).
 * It then builds the steps and attaches attributes, check points and BOM consumption rows to
 * objects already built, matching IDs with List.Find. Code IDs are resolved against the injected
 * code lookup objects. The two update methods act on each item's Action mark inside one
 * TransactionScope, then reset marks so the same list can be saved again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BELTATRO.Core.Common.Services;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;

using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Codes;
using Prism.Mvvm;
using System.Data;
using System.Linq;
using BELTATRO.Core.Classes;
using System.Transactions;
using System.Windows.Data;
using System.Reflection;

namespace BELTATRO.Module.Production.Services
{
    /// <summary>
    /// The only state changed between calls is _processAttributeCodeTypes, which each loader that
    /// reads attribute rows reloads before it uses it.
    /// </summary>
    public class ProductManufacturingProcessService : ServiceBase, IProductManufacturingProcessService, INotifyPropertyChanged
    {

        /// <summary>
        /// Supplies every DataSet and DataTable read here and receives every insert, update and
        /// delete. The loaders rely on the positions of the tables it returns, not on table names.
        /// </summary>
        private IProductManufacturingProcessDAL _productManufacturingProcessDAL;

        /// <summary>
        /// Used only to fetch the sub code types under the code type named ProcessAttribute.
        /// Attribute rows are matched against these types.
        /// </summary>
        private ICodeService _codeService;

        /// <summary>
        /// Resolves uom_id of consumed products. That column is read as a non-nullable int, so
        /// DBNull there throws.
        /// </summary>
        private UOMCodes _uomCodes;

        private ProductType1Codes _productType1Codes;

        private ProductType2Codes _productType2Codes;

        private ProductionBOMTypeCodes _productionBOMTypeCodes;

        /// <summary>
        /// Resolves each step's unit_production_uom_id column to a code object. That column is
        /// nullable, so a missing value leaves UnitProductionUOM null.
        /// </summary>
        private UnitPeriodCodes _unitPeriodCodes;

        private ProcessTypeCodes _processTypeCodes;

        private ProcessAttributeCodes _processAttributeCodes;

        /// <summary>
        /// Reloaded at the start of GetProductManufacturingProcesses,
        /// GetProductManufacturingProcessByID and GetYKProductManufacturingProcesses. The attribute
        /// loops match sub_code_type_id against it, so it must be loaded before table 3 is read.
        /// </summary>
        private ObservableCollection<CodeType> _processAttributeCodeTypes;

        private QualityResultTypeCodes _qualityResultTypeCodes;
        /// <summary>
        /// Matched by QualityValueTypeID, not CodeID like the other lookups.
        /// </summary>
        private QualityValueTypes _qualityValueTypes;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only stores the injected dependencies and loads nothing. The code lookup lists are
        /// therefore read at call time, and IDs resolve against whatever codes those objects hold
        /// at that moment.
        /// </summary>
        public ProductManufacturingProcessService(IProductManufacturingProcessDAL productManufacturingProcessDAL, UOMCodes uomCodes, ProcessTypeCodes processTypeCodes, ProcessAttributeCodes processAttributeCodes, ProductType1Codes productType1Codes, ProductType2Codes productType2Codes, ProductionBOMTypeCodes productionBOMTypeCodes, UnitPeriodCodes unitPeriodCodes, ICodeService codeService, QualityResultTypeCodes qualityResultTypeCodes, QualityValueTypes qualityValueTypes)
        {
            this._productManufacturingProcessDAL = productManufacturingProcessDAL;
            this._uomCodes = uomCodes;
            this._processTypeCodes = processTypeCodes;
            this._processAttributeCodes = processAttributeCodes;
            this._productType1Codes = productType1Codes;
            this._productType2Codes = productType2Codes;
            this._productionBOMTypeCodes = productionBOMTypeCodes;
            this._unitPeriodCodes = unitPeriodCodes;
            this._codeService = codeService;
            this._qualityResultTypeCodes = qualityResultTypeCodes;
            this._qualityValueTypes = qualityValueTypes;
        }

        //用于产品制程选项，获取产品制程信息
        public ObservableCollection<ProductManufacturingProcess> GetProductManufacturingProcesses(Product product)
        {
            // Gets one entry per row of table 0, in that table's row order. This is the object
            // handed back to the caller.
            ObservableCollection<ProductManufacturingProcess> productManufacturingProcessList = new ObservableCollection<ProductManufacturingProcess>();

            ObservableCollection<QualityCheckList> qualityCheckListCollection = new ObservableCollection<QualityCheckList>();

            // The DataSet tables are read by position: 0 steps, 1 processes, 3 step attributes, 4 consumption rows, 5
            // consumed products, 6 check lists, 7 check points. Lookup tables are read before the
            // rows that point into them, so each Find has a list to match against.
            DataSet ds = _productManufacturingProcessDAL.GetProductManufacturingProcesses(product.ProductID);

            // Refreshes the shared sub code type list before table 3 is read. An attribute whose
            // sub_code_type_id is not in this list gets a null SubCodeType.
            this._processAttributeCodeTypes = this._codeService.GetSubCodeTypes(_codeService.GetCodeTypeByName("ProcessAttribute").CodeTypeID);

            // Steps in table 0 point at these processes by manufacturing_process_id. A step whose
            // process is missing from this table gets a null ManufacturingProcess rather than an
            // exception.
            DataTable dt = ds.Tables[1];

            List<ManufacturingProcess> manufacturingProcessList = new();

            foreach (DataRow row in dt.Rows)
            {
                // Field<int?> gives null for DBNull, and comparing an int with a null int? is
                // false. So a missing process_type_id leaves ManufacturingProcessType null.
                // Field<int> and Field<DateTime> columns throw on DBNull instead.
                manufacturingProcessList.Add(new ManufacturingProcess()
                {
                    ManufacturingProcessID = row.Field<int>("manufacturing_process_id"),
                    ManufacturingProcessName = row.Field<string>("manufacturing_process_name"),
                    ManufacturingProcessDescription = row.Field<string>("manufacturing_process_description"),
                    ManufacturingProcessType = _processTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("process_type_id")),
                    ModifiedDate = row.Field<DateTime>("modified_date")
                });
            }

            // Check lists are built before check points and steps, because both attach to these
            // same objects by reference. Several steps naming one check list share one instance.
            dt = ds.Tables[6];

            foreach (DataRow row in dt.Rows)
            {
                qualityCheckListCollection.Add(new QualityCheckList()
                {
                    QualityCheckListID = row.Field<int>("quality_check_list_id"),
                    QualityCheckListName = row.Field<string>("quality_check_list_name"),
                    QualityCheckListDescription = row.Field<string>("quality_check_list_description"),
                    CreatedDate = row.Field<DateTime>("created_date"),
                    ModifiedDate = row.Field<DateTime>("modified_date"),
                    DeletedFlag = row.Field<bool>("deleted_flag")
                });
            }

            dt = ds.Tables[7];

            // Each check point row must name a check list that is present in table 6. Otherwise
            // Find returns null and reading QualityCheckPoints from it throws.
            foreach (DataRow dr in dt.Rows)
            {
                ObservableCollection<QualityCheckPoint> qualityCheckPoints = qualityCheckListCollection.ToList().Find(qcl => qcl.QualityCheckListID == dr.Field<int>("quality_check_list_id")).QualityCheckPoints;

                // Points are appended in table 7's row order, so the order within each check list
                // follows the query's ordering.
                qualityCheckPoints.Add(new QualityCheckPoint()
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

            // Steps are built only after processes and check lists exist, so both can be linked by
            // Find in the initializer below.
            dt = ds.Tables[0];

            foreach (DataRow row in dt.Rows)
            {
                // Every step shares the passed-in product instance as ManufacturedProduct. A null
                // quality_check_list_id never matches an int ID, so such a step gets a null
                // QualityCheckList.
                productManufacturingProcessList.Add(new ProductManufacturingProcess()
                {
                    ProductManufacturingProcessID = row.Field<int>("product_manufacturing_process_id"),
                    ManufacturingProcess = manufacturingProcessList.Find(mp => mp.ManufacturingProcessID == row.Field<int>("manufacturing_process_id")),
                    ManufacturedProduct = product,
                    ProcessOrder = row.Field<int>("process_order"),
                    UnitProductionQty = getDouble(row["unit_production_qty"]),
                    UnitProductionUOM = _unitPeriodCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("unit_production_uom_id")),
                    IsLastProcess = row.Field<bool>("is_last_process"),
                    SpecialNotes = row.Field<string>("special_notes"),
                    QualityCheckList = qualityCheckListCollection.ToList().Find (qcl => qcl.QualityCheckListID == row.Field<int?>("quality_check_list_id"))

                });
            }

            // Attribute rows are attached to steps already in the result list, which is why table
            // 0 had to be read first.
            dt = ds.Tables[3];

            foreach (DataRow row in dt.Rows)
            {
                // sub_code_type_id is read as a non-nullable int and throws on DBNull.
                // process_attribute_value_id may be null, which leaves ProcessAttributeValue null
                // next to whatever text value the row holds.
                ProductManufacturingProcessAttribute productManufacturingProcessAttribute = new ProductManufacturingProcessAttribute
                {
                    ProductManufacturingProcessAttributeID = row.Field<int>("product_manufacturing_process_attribute_id"),
                    SubCodeType = _processAttributeCodeTypes.ToList().Find(pa => pa.CodeTypeID == row.Field<int>("sub_code_type_id")),
                    ProcessAttributeValue = _processAttributeCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("process_attribute_value_id")),
                    ProcessAttributeTextValue = row.Field<string>("process_attribute_text_value")
                };
                // Wrapping the shared process attribute code list in a new CollectionViewSource
                // per attribute gives each attribute its own view. One attribute's filter
                // therefore does not narrow the choices offered for another.
                productManufacturingProcessAttribute.ProcessAttributeValues = new CollectionViewSource { Source = _processAttributeCodes.ListOfCodes }.View;
                // The predicate is this attribute instance's own Filter method. It is called for
                // each code in the shared list whenever this view refreshes.
                productManufacturingProcessAttribute.ProcessAttributeValues.Filter = new Predicate<object>(productManufacturingProcessAttribute.Filter);

                // Every attribute row must belong to a step in table 0. Otherwise Find returns
                // null and the Add on the next line throws.
                ProductManufacturingProcess productManufacturingProcess = productManufacturingProcessList.ToList().Find(mp => mp.ProductManufacturingProcessID == row.Field<int>("product_manufacturing_process_id"));
                productManufacturingProcess.ProcessAttributeList.Add(productManufacturingProcessAttribute);
                // The view is rebuilt after every added row, so a step with three attribute rows
                // gets three views in turn and keeps the last. Steps without attribute rows are
                // not touched here.
                productManufacturingProcess.ProcessAttributeCollection = new CollectionViewSource { Source = productManufacturingProcess.ProcessAttributeList }.View;
            }

            // Consumed products go into a local collection so table 4 rows can be linked to them
            // by product_id. They are separate instances from the product passed in, even if an ID
            // matches.
            dt = ds.Tables[5];
            ObservableCollection<Product> productCollection = new ObservableCollection<Product>();

            foreach (DataRow row in dt.Rows)
            {
                // product_type1_id and uom_id are read as non-nullable and throw on DBNull.
                // product_type2_id is nullable and leaves ProductType2 null when missing.
                productCollection.Add(new Product()
                {
                    ProductID = row.Field<int>("product_id"),
                    ProductNumber = row.Field<string>("product_number"),
                    ProductName = row.Field<string>("product_name"),
                    ProductType1 = _productType1Codes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int>("product_type1_id")),
                    ProductType2 = _productType2Codes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("product_type2_id")),
                    ProductDescription = row.Field<string>("product_description"),
                    UnitDecimalPoint = row.Field<int>("unit_decimal_point"),
                    UOM = _uomCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int>("uom_id"))
                });
            }

            // Each consumption row is hung on its step by product_manufacturing_process_id and on
            // its product by product_id. For example, a row with 12 and 40 goes to the step with
            // ID 12 and points at the table 5 product with ID 40.
            dt = ds.Tables[4];

            foreach (DataRow row in dt.Rows)
            {
                // qty is turned into text and parsed with double.Parse under the current culture,
                // so its text form must parse back in that culture. BOMType and Product stay null
                // if their IDs match nothing.
                ProductionBOMConsumption productionBOMConsumption = new ProductionBOMConsumption
                {
                    ProductionBOMConsumptionID = row.Field<int>("production_bom_consumption_id"),
                    BOMType = _productionBOMTypeCodes.ListOfCodes.ToList().Find(pa => pa.CodeID == row.Field<int>("bom_type_id")),
                    Product = productCollection.ToList().Find(p => p.ProductID == row.Field<int>("product_id")),
                    Qty = double.Parse(row["qty"].ToString())
                };

                // Same rule as for attribute rows: the step named here must exist in table 0, or
                // Find returns null and the Add below throws.
                ProductManufacturingProcess productManufacturingProcess = productManufacturingProcessList.ToList().Find(mp => mp.ProductManufacturingProcessID == row.Field<int>("product_manufacturing_process_id"));

                productManufacturingProcess.ProductionBOMList.Add(productionBOMConsumption);

                // As with attributes, the step's view is replaced after each added row, and the
                // final view is the one built for its last row.
                productManufacturingProcess.ProductionBOMCollection = new CollectionViewSource { Source = productManufacturingProcess.ProductionBOMList }.View;
            }

            // Shared rows are single objects here: a check list or consumed product used by
            // several steps or BOM rows is the same instance in each place.
            return productManufacturingProcessList;
        }

        //更新使用制程方式的产品制程信息 同使用工序方式 （该方式有勾选，是主数据）
        public void UpdateProductManufacturingProcesses(Product entity, ObservableCollection<ProductManufacturingProcess> productManufacturingProcessList, ILoginUser loginUser)
        {
            using TransactionScope ts = new();

            // A null or empty list skips all writes, but the scope is still completed at the end.
            // The call then changes nothing.
            if (productManufacturingProcessList != null &&
            productManufacturingProcessList.Count > 0)
            {
                // For each step the order is: insert or update the step, write its attributes,
                // write its BOM rows, then delete the step if it is marked Delete. The insert must
                // come first because the children of a new step are written with the key it
                // returns.
                foreach (ProductManufacturingProcess productManufacturingProcess in productManufacturingProcessList)
                {
                    //根据操作，调用用于产品制程新增方法
                    //如果已经进入新增流程，由于新增的时候只会对工序进行判断，是否应该新增，无法判断是否勾选后再往下执行，所以不用判断是否勾选
                    if (productManufacturingProcess.Action == ListAction.Insert)
                    {
                        // A missing UOM or check list is passed as a null ID through ?. A returned
                        // 0 is not taken as a key, and the step keeps its previous ID.
                        int insertedProductManufacturingProcessID = _productManufacturingProcessDAL.InsertProductManufacturingProcess(productManufacturingProcess.ManufacturingProcess.ManufacturingProcessID, entity.ProductID, productManufacturingProcess.UnitProductionQty, productManufacturingProcess.UnitProductionUOM?.CodeID, productManufacturingProcess.IsLastProcess, productManufacturingProcess.ProcessOrder, productManufacturingProcess.SpecialNotes, productManufacturingProcess.QualityCheckList?.QualityCheckListID, loginUser.AppUserID);
                        if (insertedProductManufacturingProcessID != 0)
                            productManufacturingProcess.ProductManufacturingProcessID = insertedProductManufacturingProcessID;
                    }
                    //用于产品制程操作选项，修改产品制程操作
                    if (productManufacturingProcess.Action == ListAction.Update)
                    { 
                        // A step still marked Insert skips this block, because its mark is only
                        // cleared in the cleanup loop after all writes.
                        _productManufacturingProcessDAL.UpdateProductManufacturingProcess(productManufacturingProcess.ProductManufacturingProcessID, productManufacturingProcess.ManufacturingProcess.ManufacturingProcessID, entity.ProductID, productManufacturingProcess.UnitProductionQty, productManufacturingProcess.UnitProductionUOM?.CodeID, productManufacturingProcess.IsLastProcess, productManufacturingProcess.ProcessOrder, productManufacturingProcess.SpecialNotes, productManufacturingProcess.QualityCheckList?.QualityCheckListID, loginUser.AppUserID);
                    }

                    // Child rows are processed for every step, including one marked Delete, so
                    // their writes and deletes come before the step's own delete.
                    foreach (ProductManufacturingProcessAttribute productManufacturingProcessAttribute in productManufacturingProcess.ProcessAttributeList)
                    {
                        if (productManufacturingProcessAttribute.Action == ListAction.Insert)
                        {
                            // New attributes take the step's current ID. For a step inserted above
                            // in this same pass, that is already the key the insert returned.
                            int insertedProductManufacturingProcessAttributeID = _productManufacturingProcessDAL.InsertProductManufacturingProcessAttribute(productManufacturingProcess.ProductManufacturingProcessID, productManufacturingProcessAttribute.SubCodeType.CodeTypeID, productManufacturingProcessAttribute.ProcessAttributeValue?.CodeID, productManufacturingProcessAttribute.ProcessAttributeTextValue, loginUser.AppUserID);
                            if (insertedProductManufacturingProcessAttributeID != 0)
                                productManufacturingProcessAttribute.ProductManufacturingProcessAttributeID = insertedProductManufacturingProcessAttributeID;
                        }

                        // A plain if rather than else if: an attribute still marked Insert fails
                        // both this test and the Delete test, so each attribute gets exactly one
                        // write. SubCodeType is read without ?, so it must not be null.
                        if (productManufacturingProcessAttribute.Action == ListAction.Update)
                        {
                            _productManufacturingProcessDAL.UpdateProductManufacturingProcessAttribute(productManufacturingProcessAttribute.ProductManufacturingProcessAttributeID, productManufacturingProcess.ProductManufacturingProcessID, productManufacturingProcessAttribute.SubCodeType.CodeTypeID, productManufacturingProcessAttribute.ProcessAttributeValue?.CodeID, productManufacturingProcessAttribute.ProcessAttributeTextValue, loginUser.AppUserID);
                        }
                        else if (productManufacturingProcessAttribute.Action == ListAction.Delete)
                        {
                            // The attribute is removed from the database here, but it stays in the
                            // list until the cleanup loop below.
                            _productManufacturingProcessDAL.DeleteProductManufacturingProcessAttribute(productManufacturingProcessAttribute.ProductManufacturingProcessAttributeID, loginUser.AppUserID);
                        }
                    }

                    // The cleanup runs in a separate loop because changing the list inside the
                    // foreach above would invalidate its enumerator. It walks backwards so Remove
                    // only shifts items already visited. Inserted attributes become None, deleted
                    // ones leave the list, and Update marks are kept.
                    for (int i = productManufacturingProcess.ProcessAttributeList.Count - 1; i >= 0; i--)
                    {
                        ProductManufacturingProcessAttribute productManufacturingProcessAttribute = productManufacturingProcess.ProcessAttributeList[i];

                        if (productManufacturingProcessAttribute.Action == ListAction.Insert)
                            productManufacturingProcessAttribute.Action = ListAction.None;
                        else if (productManufacturingProcessAttribute.Action == ListAction.Delete)
                            productManufacturingProcess.ProcessAttributeList.Remove(productManufacturingProcessAttribute);

                    }

                    // BOM rows follow the same insert, update and delete pattern as attributes.
                    // BOMType and Product are dereferenced without ?, so both must be set on any
                    // row that is written.
                    foreach (ProductionBOMConsumption productionBomConsumption in productManufacturingProcess.ProductionBOMList)
                    {
                        if (productionBomConsumption.Action == ListAction.Insert)
                        {
                            // Uses the step ID that may have been filled in by the step insert
                            // earlier in this iteration.
                            int insertedProductionBOMConsumptionID = _productManufacturingProcessDAL.InsertProductionBOMConsumption(productManufacturingProcess.ProductManufacturingProcessID, productionBomConsumption.BOMType.CodeID, productionBomConsumption.Product.ProductID, productionBomConsumption.Qty, loginUser.AppUserID);
                            if (insertedProductionBOMConsumptionID != 0)
                                productionBomConsumption.ProductionBOMConsumptionID = insertedProductionBOMConsumptionID;
                        }

                        if (productionBomConsumption.Action == ListAction.Update)
                        {
                            _productManufacturingProcessDAL.UpdateProductionBOMConsumption(productionBomConsumption.ProductionBOMConsumptionID, productManufacturingProcess.ProductManufacturingProcessID, productionBomConsumption.BOMType.CodeID, productionBomConsumption.Product.ProductID, productionBomConsumption.Qty, loginUser.AppUserID);
                        }
                        else if (productionBomConsumption.Action == ListAction.Delete)
                        {
                            _productManufacturingProcessDAL.DeleteProductionBOMConsumption(productionBomConsumption.ProductionBOMConsumptionID, loginUser.AppUserID);
                        }
                    }

                    // Same backward cleanup as for attributes: inserted BOM rows become None,
                    // deleted rows leave the list, and Update marks stay.
                    for (int i = productManufacturingProcess.ProductionBOMList.Count - 1; i >= 0; i--)
                    {
                        ProductionBOMConsumption productionBomConsumption = productManufacturingProcess.ProductionBOMList[i];

                        if (productionBomConsumption.Action == ListAction.Insert)
                            productionBomConsumption.Action = ListAction.None;
                        else if (productionBomConsumption.Action == ListAction.Delete)
                            productManufacturingProcess.ProductionBOMList.Remove(productionBomConsumption);
                    }

                    // The step is deleted last, after its children were written or deleted in this
                    // iteration.
                    if (productManufacturingProcess.Action == ListAction.Delete)
                    {
                        _productManufacturingProcessDAL.DeleteProductManufacturingProcess(productManufacturingProcess.ProductManufacturingProcessID, loginUser.AppUserID);
                    }
                }

            // Step-level cleanup after all writes. Deleted steps leave the caller's list and
            // inserted ones become None, so a second save does not insert them again; Update marks
            // are left as they are.
            for (int i = productManufacturingProcessList.Count - 1; i >= 0; i--)
            {
                ProductManufacturingProcess productManufacturingProcess = productManufacturingProcessList[i];

                if (productManufacturingProcess.Action == ListAction.Insert)
                    productManufacturingProcess.Action = ListAction.None;
                else if (productManufacturingProcess.Action == ListAction.Delete)
                    productManufacturingProcessList.Remove(productManufacturingProcess);
            }
        }

            // Any exception before this point skips Complete, so disposing the scope at method end
            // rolls back work enlisted in it. The step-level cleanup is also skipped, but child
            // cleanups of steps handled before the failure have already changed those lists.
            ts.Complete();
        }

        //编辑产品制程编辑选项页面获取产品制程信息
        public ProductManufacturingProcess GetProductManufacturingProcessByID(int productManufacturingProcessID, Product product)
        {
            // Stays null if table 0 has no rows. If it has rows, each row overwrites this
            // variable, so the last row wins.
            ProductManufacturingProcess productManufacturingProcess = null;
            // Reads tables 0 to 5 of the returned DataSet: table 2 holds the processes' attribute
            // rows, and tables 6 and 7 are not read here.
            DataSet ds = _productManufacturingProcessDAL.GetProductManufacturingProcessByID(productManufacturingProcessID);

            // Must be refreshed before table 3 is read, for the same sub_code_type_id lookup as
            // the list loader.
            this._processAttributeCodeTypes = this._codeService.GetSubCodeTypes(_codeService.GetCodeTypeByName("ProcessAttribute").CodeTypeID);

            DataTable dt = ds.Tables[1];

            List<ManufacturingProcess> manufacturingProcessList = new();

            foreach (DataRow row in dt.Rows)
            {
                manufacturingProcessList.Add(new ManufacturingProcess()
                {
                    ManufacturingProcessID = row.Field<int>("manufacturing_process_id"),
                    ManufacturingProcessName = row.Field<string>("manufacturing_process_name"),
                    ManufacturingProcessDescription = row.Field<string>("manufacturing_process_description"),
                    ManufacturingProcessType = _processTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("process_type_id")),
                    ModifiedDate = row.Field<DateTime>("modified_date")
                });
            }

            // Unlike the list loaders, this one does not fill SpecialNotes or QualityCheckList on
            // the step.
            dt = ds.Tables[0];

            foreach (DataRow row in dt.Rows)
            {
                productManufacturingProcess = new ProductManufacturingProcess()
                {
                    ProductManufacturingProcessID = row.Field<int>("product_manufacturing_process_id"),
                    ManufacturingProcess = manufacturingProcessList.Find(mp => mp.ManufacturingProcessID == row.Field<int>("manufacturing_process_id")),
                    ManufacturedProduct = product,
                    ProcessOrder = row.Field<int>("process_order"),
                    UnitProductionQty = getDouble(row["unit_production_qty"]),
                    UnitProductionUOM = _unitPeriodCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("unit_production_uom_id")),
                    IsLastProcess = row.Field<bool>("is_last_process")
                };
            }

            // Each row here adds a ManufacturingProcessAttribute carrying only its ID to the
            // process it names. That process must be in table 1, or Find returns null and the Add
            // throws.
            dt = ds.Tables[2];

            foreach (DataRow row in dt.Rows)
            {
                ManufacturingProcessAttribute manufacturingProcessAttribute = new ManufacturingProcessAttribute
                {
                    ManufacturingProcessAttributeID = row.Field<int>("manufacturing_process_attribute_id")
                };

                manufacturingProcessList.Find(mp => mp.ManufacturingProcessID == row.Field<int>("manufacturing_process_id")).ProcessAttributeList.Add(manufacturingProcessAttribute);
            }

            dt = ds.Tables[3];

            foreach (DataRow row in dt.Rows)
            {
                // All attribute rows go to the single step built above, without checking their
                // product_manufacturing_process_id. If table 0 was empty, the Add below throws on
                // the null step.
                ProductManufacturingProcessAttribute productManufacturingProcessAttribute = new ProductManufacturingProcessAttribute
                {
                    ProductManufacturingProcessAttributeID = row.Field<int>("product_manufacturing_process_attribute_id"),
                    SubCodeType = _processAttributeCodeTypes.ToList().Find(pa => pa.CodeTypeID == row.Field<int>("sub_code_type_id")),
                    ProcessAttributeValue = _processAttributeCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("process_attribute_value_id")),
                    ProcessAttributeTextValue = row.Field<string>("process_attribute_text_value")
                };

                // Each attribute again gets its own filtered view over the shared code list, as in
                // the list loader.
                productManufacturingProcessAttribute.ProcessAttributeValues = new CollectionViewSource { Source = _processAttributeCodes.ListOfCodes }.View;
                productManufacturingProcessAttribute.ProcessAttributeValues.Filter = new Predicate<object>(productManufacturingProcessAttribute.Filter);

                productManufacturingProcess.ProcessAttributeList.Add(productManufacturingProcessAttribute);
                // The view is rebuilt after every added attribute, and the last one built is kept.
                productManufacturingProcess.ProcessAttributeCollection = new CollectionViewSource { Source = productManufacturingProcess.ProcessAttributeList }.View;
            }

            dt = ds.Tables[5];
            ObservableCollection<Product> productCollection = new ObservableCollection<Product>();

            foreach (DataRow row in dt.Rows)
            {
                productCollection.Add(new Product()
                {
                    ProductID = row.Field<int>("product_id"),
                    ProductNumber = row.Field<string>("product_number"),
                    ProductName = row.Field<string>("product_name"),
                    ProductType1 = _productType1Codes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int>("product_type1_id")),
                    ProductType2 = _productType2Codes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("product_type2_id")),
                    ProductDescription = row.Field<string>("product_description"),
                    UnitDecimalPoint = row.Field<int>("unit_decimal_point"),
                    UOM = _uomCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int>("uom_id"))
                });
            }

            // BOM rows are linked to the consumed products of table 5 by product_id, as in the
            // list loader.
            dt = ds.Tables[4];

            foreach (DataRow row in dt.Rows)
            {
                ProductionBOMConsumption productionBOMConsumption = new()
                {
                    ProductionBOMConsumptionID = row.Field<int>("production_bom_consumption_id"),
                    BOMType = _productionBOMTypeCodes.ListOfCodes.ToList().Find(pa => pa.CodeID == row.Field<int>("bom_type_id")),
                    Product = productCollection.ToList().Find(p => p.ProductID == row.Field<int>("product_id")),
                    Qty = double.Parse(row["qty"].ToString())
                };

                // Like the attributes, every BOM row is attached to the one step built above,
                // whatever step ID the row carries.
                productManufacturingProcess.ProductionBOMList.Add(productionBOMConsumption);

                productManufacturingProcess.ProductionBOMCollection = new CollectionViewSource { Source = productManufacturingProcess.ProductionBOMList }.View;
            }

            // May return null, when table 0 had no rows and tables 3 and 4 were also empty.
            return productManufacturingProcess;
        }

        //用于产品制程选项，获取生产消耗BOM信息
        public ObservableCollection<ProductionBOMConsumption> GetProductionBOMConsumptionByProductID(Int32 productID)
        {
            // Builds flat records from a single DataTable, without linking them to any step or
            // shared product instance.
            ObservableCollection<ProductionBOMConsumption> productionBOMConsumptionCollection = new();

            DataTable productionBOMConsumptionDataTable = _productManufacturingProcessDAL.GetProductionBOMConsumptionByProductID(productID);

            foreach(DataRow row in productionBOMConsumptionDataTable.Rows)
            {
                ProductionBOMConsumption productionBomConsumption = new ProductionBOMConsumption();
                //Product
                Product prod = new Product();
                // Each record gets a fresh Product that holds only ProductID and
                // InventoryControlled. BOMType and ProductionBOMConsumptionID are not set.
                prod.ProductID = row.Field<int>("product_id");
                prod.InventoryControlled = row.Field<bool>("inventory_controlled");
                productionBomConsumption.Product = prod;
                //Qty
                if (row["qty"] == null || row["qty"] == DBNull.Value)
                {
                    // A DBNull qty becomes 0 instead of reaching double.Parse. For example, DBNull
                    // gives 0, while a stored 2.5 gives 2.5 when the current culture parses its
                    // text form back the same way.
                    productionBomConsumption.Qty = 0;
                }
                else
                {
                    productionBomConsumption.Qty = double.Parse(row["qty"].ToString());
                }

                productionBOMConsumptionCollection.Add(productionBomConsumption);
            }

            return productionBOMConsumptionCollection;
        }

        //用于产品制程选项，修改当前产品制成方式时，查询当前产品的制程方式
        public ObservableCollection<ProductManufacturingProcess> GetProductManufacturingProcessByProductID(Int32 productID)
        {
            // Builds steps with processes and check lists only. It sets no ManufacturedProduct,
            // attributes or BOM rows, and does not refresh _processAttributeCodeTypes, which it
            // never reads.
            ObservableCollection<ProductManufacturingProcess> productManufacturingProcessList = new();

            ObservableCollection<QualityCheckList> qualityCheckListCollection = new ObservableCollection<QualityCheckList>();
            List<ManufacturingProcess> manufacturingProcessList = new();


            // Reads the same DataSet layout as GetProductManufacturingProcesses: 1 processes, 6 check
            // lists, 7 check points, 0 steps.
            DataSet ds = _productManufacturingProcessDAL.GetProductManufacturingProcesses(productID);

            DataTable dt = ds.Tables[1];

            foreach (DataRow row in dt.Rows)
            {
                manufacturingProcessList.Add(new ManufacturingProcess()
                {
                    ManufacturingProcessID = row.Field<int>("manufacturing_process_id"),
                    ManufacturingProcessName = row.Field<string>("manufacturing_process_name"),
                    ManufacturingProcessDescription = row.Field<string>("manufacturing_process_description"),
                    ManufacturingProcessType = _processTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("process_type_id")),
                    ModifiedDate = row.Field<DateTime>("modified_date")
                });
            }

            dt = ds.Tables[6];


            foreach (DataRow row in dt.Rows)
            {
                qualityCheckListCollection.Add(new QualityCheckList()
                {
                    QualityCheckListID = row.Field<int>("quality_check_list_id"),
                    QualityCheckListName = row.Field<string>("quality_check_list_name"),
                    QualityCheckListDescription = row.Field<string>("quality_check_list_description"),
                    CreatedDate = row.Field<DateTime>("created_date"),
                    ModifiedDate = row.Field<DateTime>("modified_date"),
                    DeletedFlag = row.Field<bool>("deleted_flag")
                });
            }

            dt = ds.Tables[7];

            foreach (DataRow dr in dt.Rows)
            {
                // As in the list loader, a check point naming a check list absent from table 6
                // makes Find return null and this line throw.
                ObservableCollection<QualityCheckPoint> qualityCheckPoints = qualityCheckListCollection.ToList().Find(qcl => qcl.QualityCheckListID == dr.Field<int>("quality_check_list_id")).QualityCheckPoints;

                qualityCheckPoints.Add(new QualityCheckPoint()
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

            dt = ds.Tables[0];
            
            foreach (DataRow row in dt.Rows)
            {
                // ManufacturedProduct is left unset, since only the product ID is passed in.
                productManufacturingProcessList.Add(new ProductManufacturingProcess()
                {
                    ProductManufacturingProcessID = row.Field<int>("product_manufacturing_process_id"),
                    ManufacturingProcess = manufacturingProcessList.Find(mp => mp.ManufacturingProcessID == row.Field<int>("manufacturing_process_id")),
                    ProcessOrder = row.Field<int>("process_order"),
                    UnitProductionQty = getDouble(row["unit_production_qty"]),
                    UnitProductionUOM = _unitPeriodCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("unit_production_uom_id")),
                    IsLastProcess = row.Field<bool>("is_last_process"),
                    SpecialNotes = row.Field<string>("special_notes"),
                    QualityCheckList = qualityCheckListCollection.ToList().Find(qcl => qcl.QualityCheckListID == row.Field<int?>("quality_check_list_id"))
                });
            }

            return productManufacturingProcessList;
        }

        //用于产品制程选项，获取产品制程信息
        public ObservableCollection<ProductManufacturingProcess> GetYKProductManufacturingProcesses(Product product)
        {
            // Gets one entry per row of table 0; these steps carry no attributes or BOM rows.
            ObservableCollection<ProductManufacturingProcess> productManufacturingProcessList = new ObservableCollection<ProductManufacturingProcess>();

            ObservableCollection<QualityCheckList> qualityCheckListCollection = new ObservableCollection<QualityCheckList>();

            // Table 1 of this DataSet also carries sort_order, which is read as a non-nullable
            // int. Table 2 holds the steps' check lists.
            DataSet ds = _productManufacturingProcessDAL.GetYKProductManufacturingProcesses(product.ProductID);

            // Refreshed here as in the other loaders, even though no attribute table is read by
            // this method.
            this._processAttributeCodeTypes = this._codeService.GetSubCodeTypes(_codeService.GetCodeTypeByName("ProcessAttribute").CodeTypeID);

            DataTable dt = ds.Tables[1];

            // manufacturingProcessList储存工序数据
            List<ManufacturingProcess> manufacturingProcessList = new();

            foreach (DataRow row in dt.Rows)
            {
                manufacturingProcessList.Add(new ManufacturingProcess()
                {
                    ManufacturingProcessID = row.Field<int>("manufacturing_process_id"),
                    ManufacturingProcessName = row.Field<string>("manufacturing_process_name"),
                    ManufacturingProcessDescription = row.Field<string>("manufacturing_process_description"),
                    ManufacturingProcessType = _processTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("process_type_id")),
                    SortOrder = row.Field<int>("sort_order"),
                    ModifiedDate = row.Field<DateTime>("modified_date")
                });
            }

            // Check lists here get no check points, since no check point table is read.
            dt = ds.Tables[2];

            foreach (DataRow row in dt.Rows)
            {
                qualityCheckListCollection.Add(new QualityCheckList()
                {
                    QualityCheckListID = row.Field<int>("quality_check_list_id"),
                    QualityCheckListName = row.Field<string>("quality_check_list_name"),
                    QualityCheckListDescription = row.Field<string>("quality_check_list_description"),
                    CreatedDate = row.Field<DateTime>("created_date"),
                    ModifiedDate = row.Field<DateTime>("modified_date"),
                    DeletedFlag = row.Field<bool>("deleted_flag")
                });
            }

            dt = ds.Tables[0];

            foreach (DataRow row in dt.Rows)
            {
                // Same step mapping as the list loader. The null quality_check_list_id case again
                // leaves QualityCheckList null.
                productManufacturingProcessList.Add(new ProductManufacturingProcess()
                {
                    ProductManufacturingProcessID = row.Field<int>("product_manufacturing_process_id"),
                    ManufacturingProcess = manufacturingProcessList.Find(mp => mp.ManufacturingProcessID == row.Field<int>("manufacturing_process_id")),
                    ManufacturedProduct = product,
                    ProcessOrder = row.Field<int>("process_order"),
                    UnitProductionQty = getDouble(row["unit_production_qty"]),
                    UnitProductionUOM = _unitPeriodCodes.ListOfCodes.ToList().Find(c => c.CodeID == row.Field<int?>("unit_production_uom_id")),
                    IsLastProcess = row.Field<bool>("is_last_process"),
                    SpecialNotes = row.Field<string>("special_notes"),
                    QualityCheckList = qualityCheckListCollection.ToList().Find(qcl => qcl.QualityCheckListID == row.Field<int?>("quality_check_list_id"))
                });
            }

            // Each step's ManufacturingProcess carries the sort_order read above.
            return productManufacturingProcessList;

        }

        /// <summary>
        /// Writes only the step rows, not attributes or BOM rows, and gates each write by
        /// IsSelected. An Insert or Update mark is written only when the step is ticked, and a
        /// Delete mark only when it is unticked.
        /// </summary>
        public void UpdateYKProductManufacturingProcesses(Product entity, ObservableCollection<ProductManufacturingProcess> productManufacturingProcessList, ILoginUser loginUser)
        {
            using TransactionScope ts = new();

            if (productManufacturingProcessList != null &&
            productManufacturingProcessList.Count > 0)
            {
                foreach (ProductManufacturingProcess productManufacturingProcess in productManufacturingProcessList)
                {
                    // An unticked step marked Insert is not written and keeps its mark in the
                    // reset loop, so it is inserted only if ticked before a later save.
                    if (productManufacturingProcess.Action == ListAction.Insert && productManufacturingProcess.IsSelected)
                    {
                        int insertedProductManufacturingProcessID = _productManufacturingProcessDAL.InsertProductManufacturingProcess(productManufacturingProcess.ManufacturingProcess.ManufacturingProcessID, entity.ProductID, productManufacturingProcess.UnitProductionQty, productManufacturingProcess.UnitProductionUOM?.CodeID, productManufacturingProcess.IsLastProcess, productManufacturingProcess.ProcessOrder, productManufacturingProcess.SpecialNotes, productManufacturingProcess.QualityCheckList?.QualityCheckListID, loginUser.AppUserID);
                        // As in UpdateProductManufacturingProcesses, a returned 0 leaves the
                        // existing ID unchanged.
                        if (insertedProductManufacturingProcessID != 0)
                            productManufacturingProcess.ProductManufacturingProcessID = insertedProductManufacturingProcessID;
                    }
                    //用于产品制程操作选项，修改产品制程操作
                    if (productManufacturingProcess.Action == ListAction.Update && productManufacturingProcess.IsSelected)
                    {
                        _productManufacturingProcessDAL.UpdateProductManufacturingProcess(productManufacturingProcess.ProductManufacturingProcessID, productManufacturingProcess.ManufacturingProcess.ManufacturingProcessID, entity.ProductID, productManufacturingProcess.UnitProductionQty, productManufacturingProcess.UnitProductionUOM?.CodeID, productManufacturingProcess.IsLastProcess, productManufacturingProcess.ProcessOrder, productManufacturingProcess.SpecialNotes, productManufacturingProcess.QualityCheckList?.QualityCheckListID, loginUser.AppUserID);
                    }

                    // A step marked Delete but ticked again is skipped here, so its stored row
                    // stays.
                    if (productManufacturingProcess.Action == ListAction.Delete && !productManufacturingProcess.IsSelected)
                    {
                        _productManufacturingProcessDAL.DeleteProductManufacturingProcess(productManufacturingProcess.ProductManufacturingProcessID, loginUser.AppUserID);
                    }
                }


            }

            // Complete comes before the mark reset, but the reset only changes objects in memory.
            // Nothing it does is committed; the commit happens when the scope is disposed at
            // method end.
            ts.Complete();
            // Walks backwards although nothing is removed here. Each step's new mark depends only
            // on its own Action and IsSelected.
            for (int i = productManufacturingProcessList.Count - 1; i >= 0; i--)
            {
                ProductManufacturingProcess productManufacturingProcess = productManufacturingProcessList[i];

                // Deleted rows go back to Insert instead of leaving the list. If such a row is
                // ticked and saved again, it is inserted as a new row, and the returned key
                // replaces the old ID. A row marked Delete but ticked again was kept, and an
                // inserted row is stored now, so both become None. Rows marked Update keep their
                // mark after the save.
                if (productManufacturingProcess.Action == ListAction.Delete)
                    productManufacturingProcess.Action = productManufacturingProcess.IsSelected ? ListAction.None : ListAction.Insert;
                else if (productManufacturingProcess.Action == ListAction.Insert && productManufacturingProcess.IsSelected)
                    productManufacturingProcess.Action = ListAction.None;
            }
        }
    }
}
