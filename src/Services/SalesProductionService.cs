/*
 * Maps multi-table DataSets from the sales-production data layer into sales lines, sales
 * productions and their material and process attribute objects, and writes a sales production with
 * its attributes and production orders in one transaction. The read methods share one pattern.
 * Small lookup tables (customers, vendors, products, sales orders) are mapped first into lists or
 * single objects. The main table's rows are then linked to them by ID, and code-typed columns are
 * resolved against code sets primed once in the constructor. The save path must write the
 * sales-production row first, because every per-production attribute row and production order
 * written after it is keyed by that SalesProductionID.
 */
using System;
using System.Collections.ObjectModel;
using System.Transactions;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Common.Services;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Codes;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace BELTATRO.Module.Production.Services
{
    /// <summary>
    /// Holds three data-access objects, one sales-order service and eighteen code sets. No field is
    /// reassigned after the constructor, so every read and save method on one instance searches the
    /// same code sets and talks to the same data-access objects.
    /// </summary>
    public class SalesProductionService : ServiceBase, ISalesProductionService
    {
        /// <summary>
        /// Supplies the DataSet or DataTable that every read method maps. On save it also writes
        /// the sales-production row and the per-production copies of the material and process
        /// attributes.
        /// </summary>
        private ISalesProductionDAL _salesProductionDAL;
        /// <summary>
        /// Used only by SaveSalesProduction, to insert, update and delete the production orders
        /// carried in a sales production's ProductionOrderList.
        /// </summary>
        private IProductionOrderDAL _productionOrderDAL;
        /// <summary>
        /// Used only by SaveSalesProduction, for the product-level attribute rows. These carry a
        /// ProductID and a SalesLineID and are written separately from the per-production copies
        /// that go through _salesProductionDAL.
        /// </summary>
        private IProductDAL _productDAL;
        /// <summary>
        /// Used only by GetSalesProductions, which asks it for a whole sales order, with its
        /// SalesLines, once for every result row.
        /// </summary>
        private ISalesOrderService _salesOrderService;

        /// <summary>
        /// Code sets that turn the *_id columns of the result tables into Code objects through
        /// List.Find. When no code has a matching CodeID, Find returns null and the mapped property
        /// stays null instead of throwing.
        /// </summary>
        private ProductType1Codes _productType1Codes;
        private ProductType2Codes _productType2Codes;
        private UOMCodes _uomCodes;
        private ProductionStatusCodes _productionStatusCodes;
        private ProductionOrderStatusCodes _productionOrderStatusCodes;
        private MaterialTypeCodes _materialTypeCodes;
        private BackSheetTypeCodes _backsheetTypeCodes;
        private AdhesiveTypeCodes _adhesiveTypeCodes;
        private CoatingTypeCodes _coatingTypeCodes;
        private IsPartialAdhesiveCodes _isPartialAdhesiveCodes;
        private PaperTubeTypeCodes _paperTubeTypeCodes;
        private FoilTypeCodes _foilTypeCodes;
        private EquipmentTypeCodes _equipmentTypeCodes;
        private RollTypeCodes _rollTypeCodes;
        private CuttingTypeCodes _cuttingTypeCodes;
        private EngravingTypeCodes _engravingTypeCodes;
        private PrintingResolutionCodes _printingResolutionCodes;
        private DotDensityCodes _dotDensityCodes;

        /// <summary>
        /// Takes every dependency ready-made, stores it and primes each code set straight away. A
        /// new code category needs three things here: a field, a constructor parameter and a
        /// GetAllCodes call with its category string. Without the call, the mapping methods would
        /// search whatever ListOfCodes already holds.
        /// </summary>
        public SalesProductionService(ISalesProductionDAL salesProductionDAL, IProductionOrderDAL productionOrderDAL, IProductDAL productDAL, ISalesOrderService salesOrderService,
            UOMCodes uomCodes, ProductType1Codes productType1Codes, ProductType2Codes productType2Codes, ProductionStatusCodes productionStatusCodes, MaterialTypeCodes materialTypeCodes,
            BackSheetTypeCodes backsheetCodes, AdhesiveTypeCodes adhesiveCodes, CoatingTypeCodes coatingTypeCodes, IsPartialAdhesiveCodes isPartialAdhesiveTypeCodes, PaperTubeTypeCodes paperTubeTypeCodes,
            FoilTypeCodes foilTypeCodes, EquipmentTypeCodes equipmentTypeCodes, RollTypeCodes rollTypeCodes, CuttingTypeCodes cuttingTypeCodes, ProductionOrderStatusCodes productionOrderStatusCodes,
            EngravingTypeCodes engravingTypeCodes, PrintingResolutionCodes printingResolutionCodes, DotDensityCodes dotDensityCodes)
        {
            _salesProductionDAL = salesProductionDAL;
            _productionOrderDAL = productionOrderDAL;
            _productDAL = productDAL;
            _salesOrderService = salesOrderService;

            _productType1Codes = productType1Codes;
            // Each code set is primed as soon as it is stored. No read method calls GetAllCodes
            // itself, so every later lookup searches what ListOfCodes holds after this constructor
            // has run.
            _productType1Codes.GetAllCodes("ProductType1");
            _productType2Codes = productType2Codes;
            _productType2Codes.GetAllCodes("ProductType2");
            _uomCodes = uomCodes;
            _uomCodes.GetAllCodes("UOM");
            _productionStatusCodes = productionStatusCodes;
            _productionStatusCodes.GetAllCodes("ProductionStatus");
            _materialTypeCodes = materialTypeCodes;
            _materialTypeCodes.GetAllCodes("MaterialType");
            _backsheetTypeCodes = backsheetCodes;
            // The category string here is spelled "BacksheetType", while the field and parameter
            // say backsheet. The string is what GetAllCodes receives, so keep it unchanged when
            // renaming the field.
            _backsheetTypeCodes.GetAllCodes("BacksheetType");
            _adhesiveTypeCodes = adhesiveCodes;
            _adhesiveTypeCodes.GetAllCodes("AdhesiveType");
            _coatingTypeCodes = coatingTypeCodes;
            _coatingTypeCodes.GetAllCodes("CoatingType");
            _isPartialAdhesiveCodes = isPartialAdhesiveTypeCodes;
            _isPartialAdhesiveCodes.GetAllCodes("IsPartialAdhesive");
            _paperTubeTypeCodes = paperTubeTypeCodes;
            _paperTubeTypeCodes.GetAllCodes("PaperTubeType");
            _foilTypeCodes = foilTypeCodes;
            _foilTypeCodes.GetAllCodes("FoilType");
            _equipmentTypeCodes = equipmentTypeCodes;
            _equipmentTypeCodes.GetAllCodes("EquipmentType");
            _rollTypeCodes = rollTypeCodes;
            _rollTypeCodes.GetAllCodes("RollType");
            _cuttingTypeCodes = cuttingTypeCodes;
            _cuttingTypeCodes.GetAllCodes("CuttingType");
            _productionOrderStatusCodes = productionOrderStatusCodes;
            _productionOrderStatusCodes.GetAllCodes("ProductionOrderStatus");
            _engravingTypeCodes = engravingTypeCodes;
            _engravingTypeCodes.GetAllCodes("EngravingType");
            _printingResolutionCodes = printingResolutionCodes;
            _printingResolutionCodes.GetAllCodes("PrintingResolution");
            _dotDensityCodes = dotDensityCodes;
            _dotDensityCodes.GetAllCodes("DotDensity");
        }

        /// <summary>
        /// Returns one page of sales lines with their sales order, customer and product attached.
        /// The DataSet is read by position: table 0 sales lines, 1 page counts, 2 sales orders, 3
        /// customers, 4 products. The two ref counters are overwritten from table 1's first row. An
        /// empty table 0 gives an empty collection, not null.
        /// </summary>
        public ObservableCollection<SalesLine> GetSalesLineListByPage(uint pageNumber, uint pageRowCount, ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            // An ObservableCollection raises CollectionChanged on each Add. Nothing can subscribe
            // before it is returned, so the adds below notify no one and the caller receives it
            // already filled.
            ObservableCollection<SalesLine> salesLineList = new ObservableCollection<SalesLine>();

            // Working lists used only to link rows by ID. The caller reaches the orders, customers
            // and products only through the SalesOrder and Item references of the returned lines.
            List<SalesOrder> salesOrderList = new List<SalesOrder>();
            List<Customer> customerList = new List<Customer>();
            List<Product> productList = new List<Product>();

            // pageNumber and pageRowCount are passed straight through. Which rows make up the
            // page, and how they are filtered, is decided by the data layer; this method maps
            // whatever tables come back.
            DataSet ds = _salesProductionDAL.GetSalesLineListByPage(pageNumber, pageRowCount);

            #region To Customer

            // Customers must be mapped before sales orders, because each order row looks up its
            // Customer in customerList. If the two regions were swapped, every order's Customer
            // would come out null.
            DataTable dt = ds.Tables[3];

            foreach (DataRow dr in dt.Rows)
            {
                // Field<int> on customer_id needs a non-null value and throws InvalidCastException
                // on DBNull. Field<string> returns null for DBNull, so the name and description
                // may be missing without error.
                customerList.Add(
                    new Customer()
                    {
                        CustomerID = dr.Field<int>("customer_id"),
                        CustomerName = dr.Field<string>("customer_name"),
                        CustomerDescription = dr.Field<string>("customer_description")
                    }
                    );
            }

            #endregion

            #region To Product

            // Products come from table 4. They must be in productList before table 0 is read,
            // because each sales line picks its Item by product_id.
            dt = ds.Tables[4];

            foreach (DataRow dr in dt.Rows)
            {
                // Each code property below copies its code set into a new list with ToList and
                // scans it with Find. On a page of 20 products that means 60 copies and scans, one
                // per code column per row.
                productList.Add(
                    new Product()
                    {
                        ProductID = dr.Field<int>("product_id"),
                        ProductNumber = dr.Field<string>("product_number"),
                        ProductName = dr.Field<string>("product_name"),
                        ProductType1 = _productType1Codes.ListOfCodes.ToList<Code>().Find(
                            delegate (Code c)
                            {
                                // The predicate rereads product_type1_id for every code it tests.
                                // The column is read with Field<int>, so a null value throws here
                                // instead of giving a null ProductType1. An ID that matches no
                                // code just gives null.
                                return c.CodeID == dr.Field<int>("product_type1_id");
                            }
                        ),
                        ProductType2 = _productType2Codes.ListOfCodes.ToList<Code>().Find(
                            delegate (Code c)
                            {
                                // product_type2_id is read as int?, so it may be null. For a row
                                // holding 7, Find returns the code whose CodeID is 7. For a null
                                // row, the lifted comparison against each code's ID fails and
                                // ProductType2 stays null.
                                return c.CodeID == dr.Field<int?>("product_type2_id");
                            }),
                        ProductDescription = dr.Field<string>("product_description"),
                        UOM = _uomCodes.ListOfCodes.ToList<Code>().Find(
                            delegate (Code c)
                            {
                                // uom_id is required like product_type1_id: DBNull throws, while
                                // an ID with no matching UOM code leaves UOM null.
                                return c.CodeID == dr.Field<int>("uom_id");
                            }
                        ),
                        UnitDecimalPoint = dr.Field<int>("unit_decimal_point")
                    }
                    );
            }

            #endregion

            #region To Sales Order

            // Sales orders come from table 2. They are built after the customers so each order's
            // Customer link resolves, and before table 0 so each line can find its order.
            dt = ds.Tables[2];

            // Each order finds its customer with a linear List.Find, and each sales line below
            // does the same for its order and product. The cost grows with the row counts
            // multiplied together, which stays small at page sizes.
            foreach (DataRow dr in dt.Rows)
            {
                // TotalPrice and TotalTax are formatted to text and parsed back with double.Parse.
                // Both use the current culture, so a cell holding 1234.5 becomes the double 1234.5
                // whatever numeric type the column has. Ordered, created and modified dates use
                // Field<DateTime> and so must be present, while the requested, delivered and
                // invoiced dates may be null.
                salesOrderList.Add(
                    new SalesOrder()
                    {
                        SalesOrderID = dr.Field<int>("sales_order_id"),
                        SalesOrderNumber = dr.Field<string>("sales_order_number"),
                        Customer = customerList.Find(delegate (Customer customer) { return customer.CustomerID == dr.Field<int>("customer_id"); }),
                        CustomerOrderNumber = dr.Field<string>("customer_order_number"),
                        OrderedDate = dr.Field<DateTime>("ordered_date"),
                        RequestedDeliveryDate = dr.Field<DateTime?>("requested_delivery_date"),
                        DeliveredDate = dr.Field<DateTime?>("delivered_date"),
                        InvoicedDate = dr.Field<DateTime?>("invoiced_date"),
                        Taxable = dr.Field<bool>("taxable"),
                        TotalPrice = double.Parse(dr["total_price"].ToString()),
                        TotalTax = double.Parse(dr["total_tax"].ToString()),
                        CreatedDate = dr.Field<DateTime>("created_date"),
                        ModifiedDate = dr.Field<DateTime>("modified_date")
                    }
                    );
            }

            #endregion

            #region To Sales Line

            // Table 0 holds the sales lines themselves. Each row picks its SalesOrder and Item
            // from the lists above by ID; an ID missing from the lookup tables leaves that
            // reference null instead of failing.
            dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                // Qty is converted with an explicit cast from getDouble's result, while the two
                // production quantities take that result as it is. All three come from columns of
                // the same row; this method neither computes them nor checks them against each
                // other.
                salesLineList.Add(
                    new SalesLine()
                    {
                        SalesLineID = dr.Field<int>("sales_line_id"),
                        SalesOrder = salesOrderList.Find(delegate (SalesOrder so) { return so.SalesOrderID == dr.Field<int>("sales_order_id"); }),
                        Item = productList.Find(delegate (Product product) { return product.ProductID == dr.Field<int>("product_id"); }),
                        ExpectedShippingDate = dr.Field<DateTime?>("expected_shipping_date"),
                        Qty = (double)getDouble(dr["qty"]),
                        QtyRequestedForProduction = getDouble(dr["qty_requested"]),
                        QtyProduced = getDouble(dr["qty_produced"])
                    }
                    );
            }

            #endregion

            #region To Page Count

            // The page counts come from the first row of table 1, which must have at least one row
            // because Rows[0] on an empty table throws. The int values are cast to uint, so the
            // data layer must send non-negative counts. For example, total 250 and filtered 40 set
            // the two ref arguments to 250 and 40.
            if (ds.Tables.Count > 1)
            {
                dt = ds.Tables[1];

                DataRow pageCountDataRow = dt.Rows[0];

                numberOfTotalRows = (uint)pageCountDataRow.Field<int>("total_row_count");
                numberOfFilteredRows = (uint)pageCountDataRow.Field<int>("filtered_row_count");
            }

            #endregion

            return salesLineList;
        }

        /// <summary>
        /// Same table layout and mapping order as GetSalesLineListByPage: table 0 main rows, 1
        /// counts, 2 orders, 3 customers, 4 products. Here, though, table 0 rows become
        /// SalesProduction objects that carry their own customer and product links next to their
        /// sales order.
        /// </summary>
        public ObservableCollection<SalesProduction> GetSalesProductionListByPage(uint pageNumber, uint pageRowCount, ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            ObservableCollection<SalesProduction> salesProductionList = new ObservableCollection<SalesProduction>();

            // Lookup lists for linking by ID. Only salesProductionList is returned; the other
            // objects reach the caller through the references set on each production.
            List<SalesOrder> salesOrderList = new List<SalesOrder>();
            List<Customer> customerList = new List<Customer>();
            List<Product> productList = new List<Product>();

            // The paged sales-production query gives a table 0 with sales_production_id and
            // due_date columns in place of the sales-line columns. The lookup tables at positions
            // 2 to 4 are read the same way as on the sales-line page.
            DataSet ds = _salesProductionDAL.GetSalesProductionListByPage(pageNumber, pageRowCount);

            #region To Customer

            // Customers are needed twice below: once by each sales order and again directly by
            // each sales production row.
            DataTable dt = ds.Tables[3];

            foreach (DataRow dr in dt.Rows)
            {
                customerList.Add(
                    new Customer()
                    {
                        CustomerID = dr.Field<int>("customer_id"),
                        CustomerName = dr.Field<string>("customer_name"),
                        CustomerDescription = dr.Field<string>("customer_description")
                    }
                    );
            }

            #endregion

            #region To Product

            // Products from table 4 are resolved with the same rules as on the sales-line page.
            // product_type1_id and uom_id must be non-null, while product_type2_id may be null.
            dt = ds.Tables[4];

            foreach (DataRow dr in dt.Rows)
            {
                productList.Add(
                    new Product()
                    {
                        ProductID = dr.Field<int>("product_id"),
                        ProductNumber = dr.Field<string>("product_number"),
                        ProductName = dr.Field<string>("product_name"),
                        ProductType1 = _productType1Codes.ListOfCodes.ToList<Code>().Find(
                            delegate (Code c)
                            {
                                return c.CodeID == dr.Field<int>("product_type1_id");
                            }
                        ),
                        ProductType2 = _productType2Codes.ListOfCodes.ToList<Code>().Find(
                            delegate (Code c)
                            {
                                return c.CodeID == dr.Field<int?>("product_type2_id");
                            }),
                        ProductDescription = dr.Field<string>("product_description"),
                        UOM = _uomCodes.ListOfCodes.ToList<Code>().Find(
                            delegate (Code c)
                            {
                                return c.CodeID == dr.Field<int>("uom_id");
                            }
                        ),
                        UnitDecimalPoint = dr.Field<int>("unit_decimal_point")
                    }
                    );
            }

            #endregion

            #region To Sales Order

            // Orders are built after customers so their Customer links resolve, and before table 0
            // so each production row can find its order.
            dt = ds.Tables[2];

            foreach (DataRow dr in dt.Rows)
            {
                salesOrderList.Add(
                    new SalesOrder()
                    {
                        SalesOrderID = dr.Field<int>("sales_order_id"),
                        SalesOrderNumber = dr.Field<string>("sales_order_number"),
                        Customer = customerList.Find(delegate (Customer customer) { return customer.CustomerID == dr.Field<int>("customer_id"); }),
                        CustomerOrderNumber = dr.Field<string>("customer_order_number"),
                        OrderedDate = dr.Field<DateTime>("ordered_date"),
                        RequestedDeliveryDate = dr.Field<DateTime?>("requested_delivery_date"),
                        DeliveredDate = dr.Field<DateTime?>("delivered_date"),
                        InvoicedDate = dr.Field<DateTime?>("invoiced_date"),
                        Taxable = dr.Field<bool>("taxable"),
                        TotalPrice = double.Parse(dr["total_price"].ToString()),
                        TotalTax = double.Parse(dr["total_tax"].ToString()),
                        CreatedDate = dr.Field<DateTime>("created_date"),
                        ModifiedDate = dr.Field<DateTime>("modified_date")
                    }
                    );
            }

            #endregion

            #region To Sales Production

            // Each sales-production row links its order, customer and product separately by ID. A
            // row's Customer is therefore taken from its own customer_id column, not from its
            // order's Customer.
            dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                // sales_production_id is read as int?, so a row without a stored production ID
                // still maps with a null ID. due_date may also be null. The quantities come from
                // qty_requested and qty_produced on the same row.
                salesProductionList.Add(
                    new SalesProduction()
                    {
                        SalesProductionID = dr.Field<int?>("sales_production_id"),
                        SalesOrder = salesOrderList.Find(delegate (SalesOrder so) { return so.SalesOrderID == dr.Field<int>("sales_order_id"); }),
                        Customer = customerList.Find(delegate (Customer customer) { return customer.CustomerID == dr.Field<int>("customer_id"); }),
                        Product = productList.Find(delegate (Product product) { return product.ProductID == dr.Field<int>("product_id"); }),
                        DueDate = dr.Field<DateTime?>("due_date"),
                        QtyRequested = getDouble(dr["qty_requested"]),
                        QtyProduced = getDouble(dr["qty_produced"])
                    }
                    );
            }

            #endregion

            #region To Page Count

            // Same rule as the sales-line page. The counts come from table 1's first row and are
            // cast to uint, and the ref arguments are only written inside this block.
            if (ds.Tables.Count > 1)
            {
                dt = ds.Tables[1];

                DataRow pageCountDataRow = dt.Rows[0];

                numberOfTotalRows = (uint)pageCountDataRow.Field<int>("total_row_count");
                numberOfFilteredRows = (uint)pageCountDataRow.Field<int>("filtered_row_count");
            }

            #endregion

            return salesProductionList;
        }

        /// <summary>
        /// Lists every sales production recorded for one sales line: table 0 holds the productions
        /// and table 1 their sales orders. Only salesLine.SalesLineID is used, so the argument must
        /// not be null. Unlike the paged list, the orders here carry no Customer and the
        /// productions no Customer or Product, but each production gets a ProductionStatus and a
        /// CreatedDate.
        /// </summary>
        public ObservableCollection<SalesProduction> GetSalesProductionsBySalesLine(SalesLine salesLine)
        {
            ObservableCollection<SalesProduction> salesProductionList = new ObservableCollection<SalesProduction>();

            // One list of orders serves all productions of the line, so productions that share a
            // sales_order_id get the same SalesOrder instance.
            List<SalesOrder> salesOrderList = new List<SalesOrder>();

            DataSet ds = _salesProductionDAL.GetSalesProductionListBySalesLine(salesLine.SalesLineID);

            #region To Sales Order

            // Orders are mapped from table 1 without a Customer, because no customer table is read
            // from this DataSet.
            DataTable dt = ds.Tables[1];

            foreach (DataRow dr in dt.Rows)
            {
                salesOrderList.Add(
                    new SalesOrder()
                    {
                        SalesOrderID = dr.Field<int>("sales_order_id"),
                        SalesOrderNumber = dr.Field<string>("sales_order_number"),
                        CustomerOrderNumber = dr.Field<string>("customer_order_number"),
                        OrderedDate = dr.Field<DateTime>("ordered_date"),
                        RequestedDeliveryDate = dr.Field<DateTime?>("requested_delivery_date"),
                        DeliveredDate = dr.Field<DateTime?>("delivered_date"),
                        InvoicedDate = dr.Field<DateTime?>("invoiced_date"),
                        Taxable = dr.Field<bool>("taxable"),
                        TotalPrice = double.Parse(dr["total_price"].ToString()),
                        TotalTax = double.Parse(dr["total_tax"].ToString()),
                        CreatedDate = dr.Field<DateTime>("created_date"),
                        ModifiedDate = dr.Field<DateTime>("modified_date")
                    }
                    );
            }

            #endregion

            #region To Sales Production

            dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                // production_status_id is read with Field<int>, so each row must carry a status.
                // An ID that is not in the status code set gives a null ProductionStatus instead
                // of an error. created_date is likewise required.
                salesProductionList.Add(
                    new SalesProduction()
                    {
                        SalesProductionID = dr.Field<int?>("sales_production_id"),
                        SalesOrder = salesOrderList.Find(delegate (SalesOrder so) { return so.SalesOrderID == dr.Field<int>("sales_order_id"); }),
                        DueDate = dr.Field<DateTime?>("due_date"),
                        QtyRequested = getDouble(dr["qty_requested"]),
                        QtyProduced = getDouble(dr["qty_produced"]),
                        ProductionStatus = _productionStatusCodes.ListOfCodes.ToList<Code>().Find(delegate(Code c) { return c.CodeID == dr.Field<int>("production_status_id"); }),
                        CreatedDate = dr.Field<DateTime>("created_date"),
                    }
                    );
            }

            #endregion

            return salesProductionList;
        }

        /// <summary>
        /// Loads the per-production material attributes for one sales production and product. It
        /// returns null when table 0 has no rows. Both arguments must be non-null, since only their
        /// IDs are passed to the query. Vendors are read from table 1 first, because both material
        /// slots take their vendor from that list.
        /// </summary>
        public ProductionProductAttribute GetProductionProductAttributeByProductID(SalesProduction salesProduction, Product product)
        {
            DataSet ds = _salesProductionDAL.GetProductionProductAttributeByProductID(salesProduction.SalesProductionID, product.ProductID);

            // Stays null unless table 0 has at least one row, which is how an absent attribute
            // reaches the caller.
            ProductionProductAttribute productionProductAttribute = null;
            
            List<Vendor> vendorList = new List<Vendor>();
            #region To Vendor

            // The vendor list is the lookup for Material1Vendor and Material2Vendor. A vendor ID
            // that is not in the list, or a null vendor column, leaves that slot's vendor null.
            DataTable dt = ds.Tables[1];

            foreach (DataRow dr in dt.Rows)
            {
                // Vendor name and description use ToString on the cell, so a DBNull cell does not
                // come through as null, unlike the Field<string> reads elsewhere in this class.
                vendorList.Add(
                    new Vendor()
                    {
                        VendorID = dr.Field<int>("vendor_id"),
                        VendorName = dr["vendor_name"].ToString(),
                        VendorDescription = dr["vendor_description"].ToString(),
                    }
                    );
            }

            #endregion

            #region To Production Product Attribute

            // Only the first row of table 0 is used. The loop assigns once and then breaks, so
            // extra rows are ignored and an empty table leaves the result null.
            dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                // All material, code and count columns are read as nullable, so either material
                // slot may be empty. The two CMYK flags are read as bool and must be non-null in
                // the row.
                productionProductAttribute = new ProductionProductAttribute()
                {
                    ProductionProductAttributeID = dr.Field<int>("production_product_attribute_id"),
                    Material1Type = _materialTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            // Each coded column searches its own code set. Material types,
                            // backsheet types and adhesive types for slot 1 and slot 2 resolve
                            // against three different sets, so an ID is never matched across
                            // categories. A null column gives a null code.
                            return c.CodeID == dr.Field<int?>("material1_type_id");
                        }
                    ),
                    Material1BacksheetType = _backsheetTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material1_backsheet_type_id");
                        }
                    ),
                    Material1AdhesiveType = _adhesiveTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material1_adhesive_type_id");
                        }
                    ),
                    Material1Vendor = vendorList.Find(delegate (Vendor v) { return v.VendorID == dr.Field<int?>("material1_vendor_id"); }),
                    Material1Width = getDouble(dr["material1_width"]),
                    Material1Height = getDouble(dr["material1_height"]),
                    Material1NumberOfColors = dr.Field<int?>("material1_number_of_colors"),
                    Material1MaterialWidth = getDouble(dr["material1_material_width"]),
                    Material1ColorCMYK = dr.Field<bool>("material1_cmyk"),
                    Material1Color1 = dr.Field<string>("material1_color1"),
                    Material1Color2 = dr.Field<string>("material1_color2"),
                    Material1Color3 = dr.Field<string>("material1_color3"),
                    Material1Color4 = dr.Field<string>("material1_color4"),
                    Material1Color5 = dr.Field<string>("material1_color5"),
                    Material1Color6 = dr.Field<string>("material1_color6"),
                    Material1Color7 = dr.Field<string>("material1_color7"),
                    Material1Color8 = dr.Field<string>("material1_color8"),
                    Material1Color9 = dr.Field<string>("material1_color9"),
                    Material1Color10 = dr.Field<string>("material1_color10"),

                    Material2Type = _materialTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material2_type_id");
                        }
                    ),
                    Material2BacksheetType = _backsheetTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material2_backsheet_type_id");
                        }
                    ),
                    Material2AdhesiveType = _adhesiveTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material2_adhesive_type_id");
                        }
                    ),
                    Material2Vendor = vendorList.Find(delegate (Vendor v) { return v.VendorID == dr.Field<int?>("material2_vendor_id"); }),
                    Material2Width = getDouble(dr["material2_width"]),
                    Material2Height = getDouble(dr["material2_height"]),
                    Material2NumberOfColors = dr.Field<int?>("material2_number_of_colors"),
                    Material2MaterialWidth = getDouble(dr["material2_material_width"]),
                    Material2ColorCMYK = dr.Field<bool>("material2_cmyk"),
                    Material2Color1 = dr.Field<string>("material2_color1"),
                    Material2Color2 = dr.Field<string>("material2_color2"),
                    Material2Color3 = dr.Field<string>("material2_color3"),
                    Material2Color4 = dr.Field<string>("material2_color4"),
                    Material2Color5 = dr.Field<string>("material2_color5"),
                    Material2Color6 = dr.Field<string>("material2_color6"),
                    Material2Color7 = dr.Field<string>("material2_color7"),
                    Material2Color8 = dr.Field<string>("material2_color8"),
                    Material2Color9 = dr.Field<string>("material2_color9"),
                    Material2Color10 = dr.Field<string>("material2_color10"),

                    CoatingType = _coatingTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            // The coating and paper-tube columns follow the same rule: a nullable
                            // ID looked up in its own code set. CoatingOthers,
                            // PartialAdhesiveStandard and FoilStandard are free text and may be
                            // null.
                            return c.CodeID == dr.Field<int?>("coating_type_id");
                        }),
                    CoatingOthers = dr.Field<string>("coating_others"),
                    PartialAdhesiveStandard = dr.Field<string>("partial_adhesive_standard"),
                    PaperTubeType = _paperTubeTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("paper_tube_type_id");
                        }),
                    FoilStandard = dr.Field<string>("foil_standard"),
                    NumberOfFoil = dr.Field<int?>("number_of_foil"),
                };

                // break keeps the first row's values. Without it, each later row would replace the
                // object and the last row would win.
                break;
            }

            #endregion

            return productionProductAttribute;
        }

        /// <summary>
        /// Loads the per-production process settings for one sales production and product, in the
        /// same way as the material attributes. Table 1 is read into woodPatternList, and then the
        /// first row of table 0 becomes the result. Null is returned when table 0 is empty. Both
        /// arguments must be non-null.
        /// </summary>
        public ProductionProcessAttribute GetProductionProcessAttributeByProductID(SalesProduction salesProduction, Product product)
        {
            DataSet ds = _salesProductionDAL.GetProductionProcessAttributeByProductID(salesProduction.SalesProductionID, product.ProductID);

            ProductionProcessAttribute productionProcessAttribute = null;

            List<WoodPattern> woodPatternList = new List<WoodPattern>();
            #region To Wood Pattern

            DataTable dt = ds.Tables[1];

            foreach (DataRow dr in dt.Rows)
            {
                woodPatternList.Add(
                    new WoodPattern()
                    {
                        WoodPatternID = dr.Field<int>("wood_pattern_id"),
                        WoodPatternCode = dr["wood_pattern_code"].ToString(),
                        WoodPatternDescription = dr["wood_pattern_description"].ToString(),
                    }
                    );
            }

            #endregion

            #region To Production Process Attribute

            dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                // Cylinder, scale, width and spacing values all pass through getDouble. The six
                // coded columns each search their own code set and come out null when the ID is
                // null or has no matching code. sheet_per_set is read as a nullable int, and the
                // two text columns may be null.
                productionProcessAttribute = new ProductionProcessAttribute()
                {
                    ProductionProcessAttributeID = dr.Field<int>("production_process_attribute_id"),
                    EquipmentType = _equipmentTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            // Equipment type, like roll, cutting, engraving, printing resolution
                            // and dot density below, rereads its nullable ID for every code
                            // tested. Swapping two code sets would quietly resolve IDs against the
                            // wrong category.
                            return c.CodeID == dr.Field<int?>("equipment_type_id");
                        }
                    ),
                    CylinderPhi = getDouble(dr["cylinder_phi"]),
                    CylinderSize1 = getDouble(dr["cylinder_size1"]),
                    CylinderSize2 = getDouble(dr["cylinder_size2"]),
                    CylinderSize3 = getDouble(dr["cylinder_size3"]),
                    ScaleDownRate = getDouble(dr["scale_down_rate"]),
                    PrintWidth = getDouble(dr["print_width"]),
                    SpaceVertical = getDouble(dr["space_vertical"]),
                    SpaceHorizontal = getDouble(dr["space_horizontal"]),
                    RollType = _rollTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("roll_type_id");
                        }
                    ),
                    CuttingType = _cuttingTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("cutting_type_id");
                        }
                    ),
                    SheetPerSet = dr.Field<int?>("sheet_per_set"),
                    Arrangement = dr.Field<string>("arrangement"),
                    BacksheetNumbering = dr.Field<string>("backsheet_numbering"),
                    EngravingType = _engravingTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("engraving_type_id");
                        }
                    ),
                    PrintingResolution = _printingResolutionCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("printing_resolution_id");
                        }
                    ),
                    DotDensity = _dotDensityCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("dot_density_id");
                        }
                    ),
                };

                // First row only, as with the material attributes. An empty table 0 leaves the
                // result null.
                break;
            }

            #endregion

            return productionProcessAttribute;
        }

        /// <summary>
        /// Writes a sales production and everything attached to it inside one TransactionScope, in
        /// this order: the sales-production row, the product-level material attribute, the
        /// product-level process attribute, the per-production copies of both attributes, then the
        /// production orders. productProductAttribute and productProcessAttribute are the
        /// product-level rows as stored before this save, null when none exists. Together with the
        /// request's attributes they decide between insert, in-place update, update for a new sales
        /// production, or no write.
        /// </summary>
        public void SaveSalesProduction(SalesProduction salesProduction, ProductProductAttribute productProductAttribute, ProductProcessAttribute productProcessAttribute, ILoginUser loginUser)
        {
            // These stay 0 unless the product-level insert branches below run. They are read only
            // when the local attribute objects are rebuilt at the end, under the same conditions
            // as those inserts, so the 0 is never used.
            int productProductAttributeID = 0;
            int productProcessAttributeID = 0;

            // Every DAL call below runs inside this scope. ADO.NET providers that support
            // System.Transactions enlist connections opened inside it in one ambient transaction.
            // An exception from any call skips Complete, and disposing the scope then rolls back
            // the writes made so far, production orders included.
            using (var scope = new TransactionScope())
            {
                // Insert stores the new ID on salesProduction before anything else, because the
                // per-production attributes and production orders below are written with
                // salesProduction.SalesProductionID. SalesOrder, SalesLine and Product must be
                // set. ProductionStatus may be null and is passed as a null code ID.
                if (salesProduction.Action == ListAction.Insert)
                {
                    salesProduction.SalesProductionID = _salesProductionDAL.InsertSalesProduction(
                                                        salesProduction.SalesOrder.SalesOrderID, salesProduction.SalesLine.SalesLineID, salesProduction.Product.ProductID,
                                                        salesProduction.QtyRequested, salesProduction.DueDate, salesProduction.ProductionStatus?.CodeID,
                                                        loginUser.AppUserID);
                }
                else if (salesProduction.Action == ListAction.Update)
                {
                    // Update rewrites the same fields, keyed by the existing ID. For any other
                    // Action value the sales-production row is not written, but the attribute and
                    // production-order steps below still run.
                    _salesProductionDAL.UpdateSalesProduction(salesProduction.SalesProductionID, salesProduction.SalesOrder.SalesOrderID, salesProduction.SalesLine.SalesLineID, salesProduction.Product.ProductID,
                                                        salesProduction.QtyRequested, salesProduction.DueDate, salesProduction.ProductionStatus?.CodeID,
                                                        loginUser.AppUserID);
                }

                // First product-level material case: nothing is stored yet and the request carries
                // an attribute, so a row is inserted for this product and sales line. When the
                // request carries no attribute, neither this branch nor the next runs and the
                // stored row is left as it is.
                if (productProductAttribute == null && salesProduction.ProductionProductAttribute != null)
                {
                    // Each ?.CodeID and ?.VendorID sends null for an unset reference, so only
                    // Product, SalesLine and the attribute object itself must be present. The
                    // returned ID is kept in productProductAttributeID for the rebuild at the end.
                    productProductAttributeID = _productDAL.InsertProductProductAttribute(salesProduction.Product.ProductID, salesProduction.SalesLine.SalesLineID,
                                                salesProduction.ProductionProductAttribute.Material1Type?.CodeID,
                                                salesProduction.ProductionProductAttribute.Material1BacksheetType?.CodeID,
                                                salesProduction.ProductionProductAttribute.Material1AdhesiveType?.CodeID,
                                                salesProduction.ProductionProductAttribute.Material1Vendor?.VendorID,
                                                salesProduction.ProductionProductAttribute.Material1Width,
                                                salesProduction.ProductionProductAttribute.Material1Height,
                                                salesProduction.ProductionProductAttribute.Material1NumberOfColors,
                                                salesProduction.ProductionProductAttribute.Material1MaterialWidth,
                                                salesProduction.ProductionProductAttribute.Material1ColorCMYK,
                                                salesProduction.ProductionProductAttribute.Material1Color1,
                                                salesProduction.ProductionProductAttribute.Material1Color2,
                                                salesProduction.ProductionProductAttribute.Material1Color3,
                                                salesProduction.ProductionProductAttribute.Material1Color4,
                                                salesProduction.ProductionProductAttribute.Material1Color5,
                                                salesProduction.ProductionProductAttribute.Material1Color6,
                                                salesProduction.ProductionProductAttribute.Material1Color7,
                                                salesProduction.ProductionProductAttribute.Material1Color8,
                                                salesProduction.ProductionProductAttribute.Material1Color9,
                                                salesProduction.ProductionProductAttribute.Material1Color10,

                                                salesProduction.ProductionProductAttribute.Material2Type?.CodeID,
                                                salesProduction.ProductionProductAttribute.Material2BacksheetType?.CodeID,
                                                salesProduction.ProductionProductAttribute.Material2AdhesiveType?.CodeID,
                                                salesProduction.ProductionProductAttribute.Material2Vendor?.VendorID,
                                                salesProduction.ProductionProductAttribute.Material2Width,
                                                salesProduction.ProductionProductAttribute.Material2Height,
                                                salesProduction.ProductionProductAttribute.Material2NumberOfColors,
                                                salesProduction.ProductionProductAttribute.Material2MaterialWidth,
                                                salesProduction.ProductionProductAttribute.Material2ColorCMYK,
                                                salesProduction.ProductionProductAttribute.Material2Color1,
                                                salesProduction.ProductionProductAttribute.Material2Color2,
                                                salesProduction.ProductionProductAttribute.Material2Color3,
                                                salesProduction.ProductionProductAttribute.Material2Color4,
                                                salesProduction.ProductionProductAttribute.Material2Color5,
                                                salesProduction.ProductionProductAttribute.Material2Color6,
                                                salesProduction.ProductionProductAttribute.Material2Color7,
                                                salesProduction.ProductionProductAttribute.Material2Color8,
                                                salesProduction.ProductionProductAttribute.Material2Color9,
                                                salesProduction.ProductionProductAttribute.Material2Color10,

                                                salesProduction.ProductionProductAttribute.PartialAdhesiveStandard,
                                                salesProduction.ProductionProductAttribute.CoatingType?.CodeID,
                                                salesProduction.ProductionProductAttribute.CoatingOthers,
                                                salesProduction.ProductionProductAttribute.PaperTubeType?.CodeID,
                                                salesProduction.ProductionProductAttribute.FoilStandard,
                                                salesProduction.ProductionProductAttribute.NumberOfFoil,
                                                loginUser.AppUserID
                        );
                }
                else if (productProductAttribute != null && salesProduction.ProductionProductAttribute != null)
                {
                    // The stored row is left alone only when every field matches. References are
                    // compared by ID, so two nulls count as equal and null against ID 5 counts as
                    // a change. Numbers use exact equality, so 100 against 100.0 matches but
                    // 99.999 against 100 does not. Strings go through string.Equals, which is
                    // ordinal and case-sensitive, so "Red" against "red" is a change.
                    if (
                        // Material 1
                        productProductAttribute.Material1Type?.CodeID == salesProduction.ProductionProductAttribute.Material1Type?.CodeID &&
                        productProductAttribute.Material1BacksheetType?.CodeID == salesProduction.ProductionProductAttribute.Material1BacksheetType?.CodeID &&
                        productProductAttribute.Material1AdhesiveType?.CodeID == salesProduction.ProductionProductAttribute.Material1AdhesiveType?.CodeID &&
                        productProductAttribute.Material1Vendor?.VendorID == salesProduction.ProductionProductAttribute.Material1Vendor?.VendorID &&
                        productProductAttribute.Material1Width == salesProduction.ProductionProductAttribute.Material1Width &&
                        productProductAttribute.Material1Height == salesProduction.ProductionProductAttribute.Material1Height &&
                        productProductAttribute.Material1NumberOfColors == salesProduction.ProductionProductAttribute.Material1NumberOfColors &&
                        productProductAttribute.Material1MaterialWidth == salesProduction.ProductionProductAttribute.Material1MaterialWidth &&
                        productProductAttribute.Material1ColorCMYK == salesProduction.ProductionProductAttribute.Material1ColorCMYK &&
                        (productProductAttribute.Material1Color1 == null && salesProduction.ProductionProductAttribute.Material1Color1 == null || string.Equals(productProductAttribute.Material1Color1, salesProduction.ProductionProductAttribute.Material1Color1)) &&
                        (productProductAttribute.Material1Color2 == null && salesProduction.ProductionProductAttribute.Material1Color2 == null || string.Equals(productProductAttribute.Material1Color2, salesProduction.ProductionProductAttribute.Material1Color2)) &&
                        (productProductAttribute.Material1Color3 == null && salesProduction.ProductionProductAttribute.Material1Color3 == null || string.Equals(productProductAttribute.Material1Color3, salesProduction.ProductionProductAttribute.Material1Color3)) &&
                        (productProductAttribute.Material1Color4 == null && salesProduction.ProductionProductAttribute.Material1Color4 == null || string.Equals(productProductAttribute.Material1Color4, salesProduction.ProductionProductAttribute.Material1Color4)) &&
                        (productProductAttribute.Material1Color5 == null && salesProduction.ProductionProductAttribute.Material1Color5 == null || string.Equals(productProductAttribute.Material1Color5, salesProduction.ProductionProductAttribute.Material1Color5)) &&
                        (productProductAttribute.Material1Color6 == null && salesProduction.ProductionProductAttribute.Material1Color6 == null || string.Equals(productProductAttribute.Material1Color6, salesProduction.ProductionProductAttribute.Material1Color6)) &&
                        (productProductAttribute.Material1Color7 == null && salesProduction.ProductionProductAttribute.Material1Color7 == null || string.Equals(productProductAttribute.Material1Color7, salesProduction.ProductionProductAttribute.Material1Color7)) &&
                        (productProductAttribute.Material1Color8 == null && salesProduction.ProductionProductAttribute.Material1Color8 == null || string.Equals(productProductAttribute.Material1Color8, salesProduction.ProductionProductAttribute.Material1Color8)) &&
                        (productProductAttribute.Material1Color9 == null && salesProduction.ProductionProductAttribute.Material1Color9 == null || string.Equals(productProductAttribute.Material1Color9, salesProduction.ProductionProductAttribute.Material1Color9)) &&
                        (productProductAttribute.Material1Color10 == null && salesProduction.ProductionProductAttribute.Material1Color10 == null || string.Equals(productProductAttribute.Material1Color10, salesProduction.ProductionProductAttribute.Material1Color10)) &&

                        // Material 2
                        productProductAttribute.Material2Type?.CodeID == salesProduction.ProductionProductAttribute.Material2Type?.CodeID &&
                        productProductAttribute.Material2BacksheetType?.CodeID == salesProduction.ProductionProductAttribute.Material2BacksheetType?.CodeID &&
                        productProductAttribute.Material2AdhesiveType?.CodeID == salesProduction.ProductionProductAttribute.Material2AdhesiveType?.CodeID &&
                        productProductAttribute.Material2Vendor?.VendorID == salesProduction.ProductionProductAttribute.Material2Vendor?.VendorID &&
                        productProductAttribute.Material2Width == salesProduction.ProductionProductAttribute.Material2Width &&
                        productProductAttribute.Material2Height == salesProduction.ProductionProductAttribute.Material2Height &&
                        productProductAttribute.Material2NumberOfColors == salesProduction.ProductionProductAttribute.Material2NumberOfColors &&
                        productProductAttribute.Material2MaterialWidth == salesProduction.ProductionProductAttribute.Material2MaterialWidth &&
                        productProductAttribute.Material2ColorCMYK == salesProduction.ProductionProductAttribute.Material2ColorCMYK &&
                        (productProductAttribute.Material2Color1 == null && salesProduction.ProductionProductAttribute.Material2Color1 == null || string.Equals(productProductAttribute.Material2Color1, salesProduction.ProductionProductAttribute.Material2Color1)) &&
                        (productProductAttribute.Material2Color2 == null && salesProduction.ProductionProductAttribute.Material2Color2 == null || string.Equals(productProductAttribute.Material2Color2, salesProduction.ProductionProductAttribute.Material2Color2)) &&
                        (productProductAttribute.Material2Color3 == null && salesProduction.ProductionProductAttribute.Material2Color3 == null || string.Equals(productProductAttribute.Material2Color3, salesProduction.ProductionProductAttribute.Material2Color3)) &&
                        (productProductAttribute.Material2Color4 == null && salesProduction.ProductionProductAttribute.Material2Color4 == null || string.Equals(productProductAttribute.Material2Color4, salesProduction.ProductionProductAttribute.Material2Color4)) &&
                        (productProductAttribute.Material2Color5 == null && salesProduction.ProductionProductAttribute.Material2Color5 == null || string.Equals(productProductAttribute.Material2Color5, salesProduction.ProductionProductAttribute.Material2Color5)) &&
                        (productProductAttribute.Material2Color6 == null && salesProduction.ProductionProductAttribute.Material2Color6 == null || string.Equals(productProductAttribute.Material2Color6, salesProduction.ProductionProductAttribute.Material2Color6)) &&
                        (productProductAttribute.Material2Color7 == null && salesProduction.ProductionProductAttribute.Material2Color7 == null || string.Equals(productProductAttribute.Material2Color7, salesProduction.ProductionProductAttribute.Material2Color7)) &&
                        (productProductAttribute.Material2Color8 == null && salesProduction.ProductionProductAttribute.Material2Color8 == null || string.Equals(productProductAttribute.Material2Color8, salesProduction.ProductionProductAttribute.Material2Color8)) &&
                        (productProductAttribute.Material2Color9 == null && salesProduction.ProductionProductAttribute.Material2Color9 == null || string.Equals(productProductAttribute.Material2Color9, salesProduction.ProductionProductAttribute.Material2Color9)) &&
                        (productProductAttribute.Material2Color10 == null && salesProduction.ProductionProductAttribute.Material2Color10 == null || string.Equals(productProductAttribute.Material2Color10, salesProduction.ProductionProductAttribute.Material2Color10)) &&

                        (productProductAttribute.PartialAdhesiveStandard == null && salesProduction.ProductionProductAttribute.PartialAdhesiveStandard == null ||
                        string.Equals(productProductAttribute.PartialAdhesiveStandard, salesProduction.ProductionProductAttribute.PartialAdhesiveStandard)) &&
                        productProductAttribute.CoatingType?.CodeID == salesProduction.ProductionProductAttribute.CoatingType?.CodeID &&
                        (productProductAttribute.CoatingOthers == null && salesProduction.ProductionProductAttribute.CoatingOthers == null ||
                        string.Equals(productProductAttribute.CoatingOthers, salesProduction.ProductionProductAttribute.CoatingOthers)) &&
                        productProductAttribute.PaperTubeType?.CodeID == salesProduction.ProductionProductAttribute.PaperTubeType?.CodeID &&
                        (productProductAttribute.FoilStandard == null && salesProduction.ProductionProductAttribute.FoilStandard == null ||
                        string.Equals(productProductAttribute.FoilStandard, salesProduction.ProductionProductAttribute.FoilStandard)) &&
                        productProductAttribute.NumberOfFoil == salesProduction.ProductionProductAttribute.NumberOfFoil
                        )
                    {
                        // Just Nothing to change
                    }
                    else
                    {
                        // When the stored attribute belongs to this same sales line, it is updated
                        // in place. Otherwise the call for a new sales production is used, so the
                        // record of the other sales line is not overwritten directly.
                        if (productProductAttribute.SalesLineID == salesProduction.SalesLine.SalesLineID)
                        {
                            // The arguments must follow the DAL signature exactly: material 1
                            // fields, material 2 fields, then partial adhesive, coating type,
                            // coating others, paper tube type, foil standard and foil count. That
                            // order differs from the one the read methods use.
                            _productDAL.UpdateProductProductAttribute(productProductAttribute.ProductProductAttributeID, salesProduction.Product.ProductID, salesProduction.SalesLine.SalesLineID,
                                        salesProduction.ProductionProductAttribute.Material1Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material1Width,
                                        salesProduction.ProductionProductAttribute.Material1Height,
                                        salesProduction.ProductionProductAttribute.Material1NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material1MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material1ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material1Color1,
                                        salesProduction.ProductionProductAttribute.Material1Color2,
                                        salesProduction.ProductionProductAttribute.Material1Color3,
                                        salesProduction.ProductionProductAttribute.Material1Color4,
                                        salesProduction.ProductionProductAttribute.Material1Color5,
                                        salesProduction.ProductionProductAttribute.Material1Color6,
                                        salesProduction.ProductionProductAttribute.Material1Color7,
                                        salesProduction.ProductionProductAttribute.Material1Color8,
                                        salesProduction.ProductionProductAttribute.Material1Color9,
                                        salesProduction.ProductionProductAttribute.Material1Color10,

                                        salesProduction.ProductionProductAttribute.Material2Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material2Width,
                                        salesProduction.ProductionProductAttribute.Material2Height,
                                        salesProduction.ProductionProductAttribute.Material2NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material2MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material2ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material2Color1,
                                        salesProduction.ProductionProductAttribute.Material2Color2,
                                        salesProduction.ProductionProductAttribute.Material2Color3,
                                        salesProduction.ProductionProductAttribute.Material2Color4,
                                        salesProduction.ProductionProductAttribute.Material2Color5,
                                        salesProduction.ProductionProductAttribute.Material2Color6,
                                        salesProduction.ProductionProductAttribute.Material2Color7,
                                        salesProduction.ProductionProductAttribute.Material2Color8,
                                        salesProduction.ProductionProductAttribute.Material2Color9,
                                        salesProduction.ProductionProductAttribute.Material2Color10,

                                        salesProduction.ProductionProductAttribute.PartialAdhesiveStandard,
                                        salesProduction.ProductionProductAttribute.CoatingType?.CodeID,
                                        salesProduction.ProductionProductAttribute.CoatingOthers,
                                        salesProduction.ProductionProductAttribute.PaperTubeType?.CodeID,
                                        salesProduction.ProductionProductAttribute.FoilStandard,
                                        salesProduction.ProductionProductAttribute.NumberOfFoil,
                                        loginUser.AppUserID
                                );
                        }
                        else
                        {
                            // Sends exactly the same values as the in-place update; only the DAL
                            // method differs. A field added to one of the two calls must also be
                            // added to the other, or the two sales-line cases will store different
                            // data.
                            _productDAL.UpdateProductProductAttributeForNewSalesProduction(productProductAttribute.ProductProductAttributeID, salesProduction.Product.ProductID, salesProduction.SalesLine.SalesLineID,
                                        salesProduction.ProductionProductAttribute.Material1Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material1Width,
                                        salesProduction.ProductionProductAttribute.Material1Height,
                                        salesProduction.ProductionProductAttribute.Material1NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material1MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material1ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material1Color1,
                                        salesProduction.ProductionProductAttribute.Material1Color2,
                                        salesProduction.ProductionProductAttribute.Material1Color3,
                                        salesProduction.ProductionProductAttribute.Material1Color4,
                                        salesProduction.ProductionProductAttribute.Material1Color5,
                                        salesProduction.ProductionProductAttribute.Material1Color6,
                                        salesProduction.ProductionProductAttribute.Material1Color7,
                                        salesProduction.ProductionProductAttribute.Material1Color8,
                                        salesProduction.ProductionProductAttribute.Material1Color9,
                                        salesProduction.ProductionProductAttribute.Material1Color10,

                                        salesProduction.ProductionProductAttribute.Material2Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material2Width,
                                        salesProduction.ProductionProductAttribute.Material2Height,
                                        salesProduction.ProductionProductAttribute.Material2NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material2MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material2ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material2Color1,
                                        salesProduction.ProductionProductAttribute.Material2Color2,
                                        salesProduction.ProductionProductAttribute.Material2Color3,
                                        salesProduction.ProductionProductAttribute.Material2Color4,
                                        salesProduction.ProductionProductAttribute.Material2Color5,
                                        salesProduction.ProductionProductAttribute.Material2Color6,
                                        salesProduction.ProductionProductAttribute.Material2Color7,
                                        salesProduction.ProductionProductAttribute.Material2Color8,
                                        salesProduction.ProductionProductAttribute.Material2Color9,
                                        salesProduction.ProductionProductAttribute.Material2Color10,

                                        salesProduction.ProductionProductAttribute.PartialAdhesiveStandard,
                                        salesProduction.ProductionProductAttribute.CoatingType?.CodeID,
                                        salesProduction.ProductionProductAttribute.CoatingOthers,
                                        salesProduction.ProductionProductAttribute.PaperTubeType?.CodeID,
                                        salesProduction.ProductionProductAttribute.FoilStandard,
                                        salesProduction.ProductionProductAttribute.NumberOfFoil,
                                        loginUser.AppUserID
                                );
                        }
                    }
                }

                // The process attribute follows the material rules. It is inserted when none is
                // stored and the request has one, compared and possibly updated when both exist,
                // and the stored row is left untouched when the request has none.
                if (productProcessAttribute == null && salesProduction.ProductionProcessAttribute != null)
                {
                    // This call puts SpaceVertical and SpaceHorizontal before RollType and
                    // PrintWidth after CuttingType, which differs from the read order. Each
                    // process-attribute call in this method uses this same order, so a new field
                    // must be placed the same way in all of them.
                    productProcessAttributeID = _productDAL.InsertProductProcessAttribute(salesProduction.Product.ProductID, salesProduction.SalesLine.SalesLineID,
                                            salesProduction.ProductionProcessAttribute.EquipmentType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.CylinderPhi,
                                            salesProduction.ProductionProcessAttribute.CylinderSize1,
                                            salesProduction.ProductionProcessAttribute.CylinderSize2,
                                            salesProduction.ProductionProcessAttribute.CylinderSize3,
                                            salesProduction.ProductionProcessAttribute.ScaleDownRate,
                                            salesProduction.ProductionProcessAttribute.SpaceVertical,
                                            salesProduction.ProductionProcessAttribute.SpaceHorizontal,
                                            salesProduction.ProductionProcessAttribute.RollType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.CuttingType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.PrintWidth,
                                            salesProduction.ProductionProcessAttribute.SheetPerSet,
                                            salesProduction.ProductionProcessAttribute.Arrangement,
                                            salesProduction.ProductionProcessAttribute.BacksheetNumbering,
                                            salesProduction.ProductionProcessAttribute.EngravingType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.PrintingResolution?.CodeID,
                                            salesProduction.ProductionProcessAttribute.DotDensity?.CodeID,
                                            loginUser.AppUserID
                        );
                }
                else if (productProcessAttribute != null && salesProduction.ProductionProcessAttribute != null)
                {
                    // Codes are compared by CodeID, doubles and SheetPerSet by exact equality.
                    // Arrangement and BacksheetNumbering are compared with ==, which for two
                    // string operands is ordinal value equality and treats two nulls as equal. A
                    // single differing field sends the whole row to one of the update calls below.
                    if (productProcessAttribute.EquipmentType?.CodeID == salesProduction.ProductionProcessAttribute.EquipmentType?.CodeID &&
                        productProcessAttribute.CylinderPhi == salesProduction.ProductionProcessAttribute.CylinderPhi &&
                        productProcessAttribute.CylinderSize1 == salesProduction.ProductionProcessAttribute.CylinderSize1 &&
                        productProcessAttribute.CylinderSize2 == salesProduction.ProductionProcessAttribute.CylinderSize2 &&
                        productProcessAttribute.CylinderSize3 == salesProduction.ProductionProcessAttribute.CylinderSize3 &&
                        productProcessAttribute.ScaleDownRate == salesProduction.ProductionProcessAttribute.ScaleDownRate &&
                        productProcessAttribute.SpaceVertical == salesProduction.ProductionProcessAttribute.SpaceVertical &&
                        productProcessAttribute.SpaceHorizontal == salesProduction.ProductionProcessAttribute.SpaceHorizontal &&
                        productProcessAttribute.RollType?.CodeID == salesProduction.ProductionProcessAttribute.RollType?.CodeID &&
                        productProcessAttribute.CuttingType?.CodeID == salesProduction.ProductionProcessAttribute.CuttingType?.CodeID &&
                        productProcessAttribute.PrintWidth == salesProduction.ProductionProcessAttribute.PrintWidth &&
                        productProcessAttribute.SheetPerSet == salesProduction.ProductionProcessAttribute.SheetPerSet &&
                        productProcessAttribute.Arrangement == salesProduction.ProductionProcessAttribute.Arrangement &&
                        productProcessAttribute.BacksheetNumbering == salesProduction.ProductionProcessAttribute.BacksheetNumbering &&
                        productProcessAttribute.EngravingType?.CodeID == salesProduction.ProductionProcessAttribute.EngravingType?.CodeID &&
                        productProcessAttribute.PrintingResolution?.CodeID == salesProduction.ProductionProcessAttribute.PrintingResolution?.CodeID &&
                        productProcessAttribute.DotDensity?.CodeID == salesProduction.ProductionProcessAttribute.DotDensity?.CodeID)
                    {
                        // Just Nothing to change
                    }
                    else
                    {
                        // Same split as for the material attribute, decided by the stored row's
                        // SalesLineID. A row from this sales line is updated in place; a row from
                        // another sales line goes through the new-sales-production call with
                        // identical arguments.
                        if (productProcessAttribute.SalesLineID == salesProduction.SalesLine.SalesLineID)
                        {
                            // Keyed by the stored row's ProductProcessAttributeID. The product and
                            // sales line are passed again with the new settings.
                            _productDAL.UpdateProductProcessAttribute(productProcessAttribute.ProductProcessAttributeID, salesProduction.Product.ProductID, salesProduction.SalesLine.SalesLineID,
                                            salesProduction.ProductionProcessAttribute.EquipmentType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.CylinderPhi,
                                            salesProduction.ProductionProcessAttribute.CylinderSize1,
                                            salesProduction.ProductionProcessAttribute.CylinderSize2,
                                            salesProduction.ProductionProcessAttribute.CylinderSize3,
                                            salesProduction.ProductionProcessAttribute.ScaleDownRate,
                                            salesProduction.ProductionProcessAttribute.SpaceVertical,
                                            salesProduction.ProductionProcessAttribute.SpaceHorizontal,
                                            salesProduction.ProductionProcessAttribute.RollType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.CuttingType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.PrintWidth,
                                            salesProduction.ProductionProcessAttribute.SheetPerSet,
                                            salesProduction.ProductionProcessAttribute.Arrangement,
                                            salesProduction.ProductionProcessAttribute.BacksheetNumbering,
                                            salesProduction.ProductionProcessAttribute.EngravingType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.PrintingResolution?.CodeID,
                                            salesProduction.ProductionProcessAttribute.DotDensity?.CodeID,
                                            loginUser.AppUserID
                                );
                        }
                        else
                        {
                            // Receives the stored row's ID together with this request's product
                            // and sales line. What happens to the other sales line's row is left
                            // to the data layer.
                            _productDAL.UpdateProductProcessAttributeForNewSalesProduction(productProcessAttribute.ProductProcessAttributeID, salesProduction.Product.ProductID, salesProduction.SalesLine.SalesLineID,
                                            salesProduction.ProductionProcessAttribute.EquipmentType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.CylinderPhi,
                                            salesProduction.ProductionProcessAttribute.CylinderSize1,
                                            salesProduction.ProductionProcessAttribute.CylinderSize2,
                                            salesProduction.ProductionProcessAttribute.CylinderSize3,
                                            salesProduction.ProductionProcessAttribute.ScaleDownRate,
                                            salesProduction.ProductionProcessAttribute.SpaceVertical,
                                            salesProduction.ProductionProcessAttribute.SpaceHorizontal,
                                            salesProduction.ProductionProcessAttribute.RollType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.CuttingType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.PrintWidth,
                                            salesProduction.ProductionProcessAttribute.SheetPerSet,
                                            salesProduction.ProductionProcessAttribute.Arrangement,
                                            salesProduction.ProductionProcessAttribute.BacksheetNumbering,
                                            salesProduction.ProductionProcessAttribute.EngravingType?.CodeID,
                                            salesProduction.ProductionProcessAttribute.PrintingResolution?.CodeID,
                                            salesProduction.ProductionProcessAttribute.DotDensity?.CodeID,
                                            loginUser.AppUserID
                                );
                        }
                    }
                }

                // Per-production copy of the material attribute. Its own Action decides between
                // insert and update, independently of the product-level branch above. On insert
                // the new ID is written back to the request's attribute object. Saving the same
                // object again with Action still set to Insert would insert a further row.
                if (salesProduction.ProductionProductAttribute != null)
                {
                    if (salesProduction.ProductionProductAttribute.Action == ListAction.Insert)
                    {
                        // The row is keyed by salesProduction.SalesProductionID, which the insert
                        // at the top has already filled when the production is new.
                        salesProduction.ProductionProductAttribute.ProductionProductAttributeID =
                                    _salesProductionDAL.InsertProductionProductAttribute(
                                        salesProduction.SalesProductionID,
                                        salesProduction.ProductionProductAttribute.Material1Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material1Width,
                                        salesProduction.ProductionProductAttribute.Material1Height,
                                        salesProduction.ProductionProductAttribute.Material1NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material1MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material1ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material1Color1,
                                        salesProduction.ProductionProductAttribute.Material1Color2,
                                        salesProduction.ProductionProductAttribute.Material1Color3,
                                        salesProduction.ProductionProductAttribute.Material1Color4,
                                        salesProduction.ProductionProductAttribute.Material1Color5,
                                        salesProduction.ProductionProductAttribute.Material1Color6,
                                        salesProduction.ProductionProductAttribute.Material1Color7,
                                        salesProduction.ProductionProductAttribute.Material1Color8,
                                        salesProduction.ProductionProductAttribute.Material1Color9,
                                        salesProduction.ProductionProductAttribute.Material1Color10,

                                        salesProduction.ProductionProductAttribute.Material2Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material2Width,
                                        salesProduction.ProductionProductAttribute.Material2Height,
                                        salesProduction.ProductionProductAttribute.Material2NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material2MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material2ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material2Color1,
                                        salesProduction.ProductionProductAttribute.Material2Color2,
                                        salesProduction.ProductionProductAttribute.Material2Color3,
                                        salesProduction.ProductionProductAttribute.Material2Color4,
                                        salesProduction.ProductionProductAttribute.Material2Color5,
                                        salesProduction.ProductionProductAttribute.Material2Color6,
                                        salesProduction.ProductionProductAttribute.Material2Color7,
                                        salesProduction.ProductionProductAttribute.Material2Color8,
                                        salesProduction.ProductionProductAttribute.Material2Color9,
                                        salesProduction.ProductionProductAttribute.Material2Color10,

                                        salesProduction.ProductionProductAttribute.PartialAdhesiveStandard,
                                        salesProduction.ProductionProductAttribute.CoatingType?.CodeID,
                                        salesProduction.ProductionProductAttribute.CoatingOthers,
                                        salesProduction.ProductionProductAttribute.PaperTubeType?.CodeID,
                                        salesProduction.ProductionProductAttribute.FoilStandard,
                                        salesProduction.ProductionProductAttribute.NumberOfFoil,
                                        loginUser.AppUserID
                                    );
                    }
                    else if (salesProduction.ProductionProductAttribute.Action == ListAction.Update)
                    {
                        // Update keys on the ProductionProductAttributeID already on the object,
                        // for example the one GetProductionProductAttributeByProductID read from
                        // production_product_attribute_id.
                        _salesProductionDAL.UpdateProductionProductAttribute(
                                        salesProduction.ProductionProductAttribute.ProductionProductAttributeID,
                                        salesProduction.SalesProductionID,
                                        salesProduction.ProductionProductAttribute.Material1Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material1Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material1Width,
                                        salesProduction.ProductionProductAttribute.Material1Height,
                                        salesProduction.ProductionProductAttribute.Material1NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material1MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material1ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material1Color1,
                                        salesProduction.ProductionProductAttribute.Material1Color2,
                                        salesProduction.ProductionProductAttribute.Material1Color3,
                                        salesProduction.ProductionProductAttribute.Material1Color4,
                                        salesProduction.ProductionProductAttribute.Material1Color5,
                                        salesProduction.ProductionProductAttribute.Material1Color6,
                                        salesProduction.ProductionProductAttribute.Material1Color7,
                                        salesProduction.ProductionProductAttribute.Material1Color8,
                                        salesProduction.ProductionProductAttribute.Material1Color9,
                                        salesProduction.ProductionProductAttribute.Material1Color10,

                                        salesProduction.ProductionProductAttribute.Material2Type?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2BacksheetType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2AdhesiveType?.CodeID,
                                        salesProduction.ProductionProductAttribute.Material2Vendor?.VendorID,
                                        salesProduction.ProductionProductAttribute.Material2Width,
                                        salesProduction.ProductionProductAttribute.Material2Height,
                                        salesProduction.ProductionProductAttribute.Material2NumberOfColors,
                                        salesProduction.ProductionProductAttribute.Material2MaterialWidth,
                                        salesProduction.ProductionProductAttribute.Material2ColorCMYK,
                                        salesProduction.ProductionProductAttribute.Material2Color1,
                                        salesProduction.ProductionProductAttribute.Material2Color2,
                                        salesProduction.ProductionProductAttribute.Material2Color3,
                                        salesProduction.ProductionProductAttribute.Material2Color4,
                                        salesProduction.ProductionProductAttribute.Material2Color5,
                                        salesProduction.ProductionProductAttribute.Material2Color6,
                                        salesProduction.ProductionProductAttribute.Material2Color7,
                                        salesProduction.ProductionProductAttribute.Material2Color8,
                                        salesProduction.ProductionProductAttribute.Material2Color9,
                                        salesProduction.ProductionProductAttribute.Material2Color10,

                                        salesProduction.ProductionProductAttribute.PartialAdhesiveStandard,
                                        salesProduction.ProductionProductAttribute.CoatingType?.CodeID,
                                        salesProduction.ProductionProductAttribute.CoatingOthers,
                                        salesProduction.ProductionProductAttribute.PaperTubeType?.CodeID,
                                        salesProduction.ProductionProductAttribute.FoilStandard,
                                        salesProduction.ProductionProductAttribute.NumberOfFoil,
                                        loginUser.AppUserID
                                    );
                    }
                }

                // Per-production copy of the process attribute, handled like the material copy.
                // Insert stores the new ID on the object, Update rewrites the row by that ID, and
                // any other Action skips it.
                if (salesProduction.ProductionProcessAttribute != null)
                {
                    if (salesProduction.ProductionProcessAttribute.Action == ListAction.Insert)
                    {
                        // Uses the same argument order as the product-level process calls, with
                        // the sales production ID in place of the product and sales line.
                        salesProduction.ProductionProcessAttribute.ProductionProcessAttributeID = 
                                    _salesProductionDAL.InsertProductionProcessAttribute(
                                        salesProduction.SalesProductionID,
                                        salesProduction.ProductionProcessAttribute.EquipmentType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.CylinderPhi,
                                        salesProduction.ProductionProcessAttribute.CylinderSize1,
                                        salesProduction.ProductionProcessAttribute.CylinderSize2,
                                        salesProduction.ProductionProcessAttribute.CylinderSize3,
                                        salesProduction.ProductionProcessAttribute.ScaleDownRate,
                                        salesProduction.ProductionProcessAttribute.SpaceVertical,
                                        salesProduction.ProductionProcessAttribute.SpaceHorizontal,
                                        salesProduction.ProductionProcessAttribute.RollType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.CuttingType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.PrintWidth,
                                        salesProduction.ProductionProcessAttribute.SheetPerSet,
                                        salesProduction.ProductionProcessAttribute.Arrangement,
                                        salesProduction.ProductionProcessAttribute.BacksheetNumbering,
                                        salesProduction.ProductionProcessAttribute.EngravingType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.PrintingResolution?.CodeID,
                                        salesProduction.ProductionProcessAttribute.DotDensity?.CodeID,
                                        loginUser.AppUserID
                                    );
                    }
                    else if (salesProduction.ProductionProcessAttribute.Action == ListAction.Update)
                    {
                        // Both the attribute's own ID and the sales production ID are sent, so the
                        // row stays tied to this production.
                        _salesProductionDAL.UpdateProductionProcessAttribute(
                                        salesProduction.ProductionProcessAttribute.ProductionProcessAttributeID,
                                        salesProduction.SalesProductionID,
                                        salesProduction.ProductionProcessAttribute.EquipmentType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.CylinderPhi,
                                        salesProduction.ProductionProcessAttribute.CylinderSize1,
                                        salesProduction.ProductionProcessAttribute.CylinderSize2,
                                        salesProduction.ProductionProcessAttribute.CylinderSize3,
                                        salesProduction.ProductionProcessAttribute.ScaleDownRate,
                                        salesProduction.ProductionProcessAttribute.SpaceVertical,
                                        salesProduction.ProductionProcessAttribute.SpaceHorizontal,
                                        salesProduction.ProductionProcessAttribute.RollType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.CuttingType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.PrintWidth,
                                        salesProduction.ProductionProcessAttribute.SheetPerSet,
                                        salesProduction.ProductionProcessAttribute.Arrangement,
                                        salesProduction.ProductionProcessAttribute.BacksheetNumbering,
                                        salesProduction.ProductionProcessAttribute.EngravingType?.CodeID,
                                        salesProduction.ProductionProcessAttribute.PrintingResolution?.CodeID,
                                        salesProduction.ProductionProcessAttribute.DotDensity?.CodeID,
                                        loginUser.AppUserID
                                    );
                    }
                }

                // Production orders are written last, so every insert can use the sales production
                // ID. The list is iterated directly and must therefore be non-null, even when it
                // is empty. Each order's own Action chooses insert, update or delete; orders with
                // any other Action are skipped.
                foreach (ProductionOrder productionOrder in salesProduction.ProductionOrderList) 
                {
                    if (productionOrder.Action == ListAction.Insert)
                    {
                        // Insert needs ManufacturingProcess and ProductionOrderStatus, because
                        // both are dereferenced without ?. and a null one throws, which rolls back
                        // the whole save. Equipment, worker, locations and wood pattern are
                        // optional and go through as null IDs. The new ID is stored back on the
                        // order.
                        productionOrder.ProductionOrderID = _productionOrderDAL.InsertProductionOrder(salesProduction.SalesProductionID, salesProduction.Product.ProductID,
                                                        productionOrder.ManufacturingProcess.ManufacturingProcessID,
                                                        productionOrder.ProcessOrder,
                                                        productionOrder.IsLastProcess,
                                                        productionOrder.SpecialNotes,
                                                        productionOrder.ProductionEquipment?.EquipmentID,
                                                        productionOrder.AssignedTo?.WorkerID,
                                                        productionOrder.EstimatedProductionTime,
                                                        productionOrder.OrderedDate,
                                                        productionOrder.DueDate,
                                                        productionOrder.ProductionOrderStatus.CodeID,
                                                        productionOrder.StartDate,
                                                        productionOrder.Qty,
                                                        productionOrder.QtyHalfFinished,
                                                        productionOrder.IsVisionInspectionRequested,
                                                        productionOrder.UseIntermediateProduct,
                                                        productionOrder.Notes,
                                                        productionOrder.DefaultIssuingLocation?.LocationID,
                                                        productionOrder.DefaultReceivingLocation?.LocationID,
                                                        productionOrder.WoodPattern?.WoodPatternID,
                                                        loginUser.AppUserID);
                    }
                    else if (productionOrder.Action == ListAction.Update)
                    {
                        // Update does not send the product, the sales production or the
                        // manufacturing process, so the data layer receives no new values for
                        // them. It does send the quality-check and optical-inspection results,
                        // which the insert does not.
                        _productionOrderDAL.UpdateProductionOrder(productionOrder.ProductionOrderID, productionOrder.ProcessOrder,
                                                             productionOrder.IsLastProcess,
                                                             productionOrder.SpecialNotes,
                                                             productionOrder.ProductionEquipment?.EquipmentID,
                                                             productionOrder.AssignedTo?.WorkerID,
                                                             productionOrder.EstimatedProductionTime,
                                                             productionOrder.OrderedDate,
                                                             productionOrder.DueDate,
                                                             productionOrder.ProductionOrderStatus.CodeID,
                                                             productionOrder.StartDate,
                                                             productionOrder.Qty,
                                                             productionOrder.QtyHalfFinished,
                                                             productionOrder.IsVisionInspectionRequested,
                                                             productionOrder.Notes,
                                                             productionOrder.DefaultIssuingLocation?.LocationID, productionOrder.DefaultReceivingLocation?.LocationID,
                                                             productionOrder.IsQualityCheckPassed, productionOrder.IsOpticalInspectionPassed,
                                                             productionOrder.UseIntermediateProduct, productionOrder.WoodPattern?.WoodPatternID,
                                                             loginUser.AppUserID);
                    }
                    else if (productionOrder.Action == ListAction.Delete)
                    {
                        // Delete sends only the order ID and the user. The order object itself
                        // stays in ProductionOrderList with its Delete action.
                        _productionOrderDAL.DeleteProductionOrder(productionOrder.ProductionOrderID, loginUser.AppUserID);
                    }
                }

                if (productProductAttribute == null && salesProduction.ProductionProductAttribute != null)
                {
                    // The product-level attribute is rebuilt from the request's attribute and the
                    // id inserted above, when the request has one.
                    productProductAttribute = new ProductProductAttribute()
                    {
                        ProductProductAttributeID = productProductAttributeID,
                        ProductID = salesProduction.Product.ProductID,
                        SalesLineID = salesProduction.SalesLine.SalesLineID,
                        Material1Type = salesProduction.ProductionProductAttribute.Material1Type,
                        Material1BacksheetType = salesProduction.ProductionProductAttribute.Material1BacksheetType,
                        Material1AdhesiveType = salesProduction.ProductionProductAttribute.Material1AdhesiveType,
                        Material1Vendor = salesProduction.ProductionProductAttribute.Material1Vendor,
                        Material1Width = salesProduction.ProductionProductAttribute.Material1Width,
                        Material1Height = salesProduction.ProductionProductAttribute.Material1Height,
                        Material1NumberOfColors = salesProduction.ProductionProductAttribute.Material1NumberOfColors,
                        Material1MaterialWidth = salesProduction.ProductionProductAttribute.Material1MaterialWidth,
                        Material1ColorCMYK = salesProduction.ProductionProductAttribute.Material1ColorCMYK,
                        Material1Color1 = salesProduction.ProductionProductAttribute.Material1Color1,
                        Material1Color2 = salesProduction.ProductionProductAttribute.Material1Color2,
                        Material1Color3 = salesProduction.ProductionProductAttribute.Material1Color3,
                        Material1Color4 = salesProduction.ProductionProductAttribute.Material1Color4,
                        Material1Color5 = salesProduction.ProductionProductAttribute.Material1Color5,
                        Material1Color6 = salesProduction.ProductionProductAttribute.Material1Color6,
                        Material1Color7 = salesProduction.ProductionProductAttribute.Material1Color7,
                        Material1Color8 = salesProduction.ProductionProductAttribute.Material1Color8,
                        Material1Color9 = salesProduction.ProductionProductAttribute.Material1Color9,
                        Material1Color10 = salesProduction.ProductionProductAttribute.Material1Color10,

                        Material2Type = salesProduction.ProductionProductAttribute.Material2Type,
                        Material2BacksheetType = salesProduction.ProductionProductAttribute.Material2BacksheetType,
                        Material2AdhesiveType = salesProduction.ProductionProductAttribute.Material2AdhesiveType,
                        Material2Vendor = salesProduction.ProductionProductAttribute.Material2Vendor,
                        Material2Width = salesProduction.ProductionProductAttribute.Material2Width,
                        Material2Height = salesProduction.ProductionProductAttribute.Material2Height,
                        Material2NumberOfColors = salesProduction.ProductionProductAttribute.Material2NumberOfColors,
                        Material2MaterialWidth = salesProduction.ProductionProductAttribute.Material2MaterialWidth,
                        Material2ColorCMYK = salesProduction.ProductionProductAttribute.Material2ColorCMYK,
                        Material2Color1 = salesProduction.ProductionProductAttribute.Material2Color1,
                        Material2Color2 = salesProduction.ProductionProductAttribute.Material2Color2,
                        Material2Color3 = salesProduction.ProductionProductAttribute.Material2Color3,
                        Material2Color4 = salesProduction.ProductionProductAttribute.Material2Color4,
                        Material2Color5 = salesProduction.ProductionProductAttribute.Material2Color5,
                        Material2Color6 = salesProduction.ProductionProductAttribute.Material2Color6,
                        Material2Color7 = salesProduction.ProductionProductAttribute.Material2Color7,
                        Material2Color8 = salesProduction.ProductionProductAttribute.Material2Color8,
                        Material2Color9 = salesProduction.ProductionProductAttribute.Material2Color9,
                        Material2Color10 = salesProduction.ProductionProductAttribute.Material2Color10,

                        PartialAdhesiveStandard = salesProduction.ProductionProductAttribute.PartialAdhesiveStandard,
                        CoatingType = salesProduction.ProductionProductAttribute.CoatingType,
                        CoatingOthers = salesProduction.ProductionProductAttribute.CoatingOthers,
                        PaperTubeType = salesProduction.ProductionProductAttribute.PaperTubeType,
                        FoilStandard = salesProduction.ProductionProductAttribute.FoilStandard,
                        NumberOfFoil = salesProduction.ProductionProductAttribute.NumberOfFoil,
                    };
                }
                if (productProcessAttribute == null && salesProduction.ProductionProcessAttribute != null)
                {
                    // Same rebuild for the process attribute.
                    productProcessAttribute = new ProductProcessAttribute()
                    {
                        ProductProcessAttributeID = productProcessAttributeID,
                        ProductID = salesProduction.Product.ProductID,
                        SalesLineID = salesProduction.SalesLine.SalesLineID,
                        EquipmentType = salesProduction.ProductionProcessAttribute.EquipmentType,
                        CylinderPhi = salesProduction.ProductionProcessAttribute.CylinderPhi,
                        CylinderSize1 = salesProduction.ProductionProcessAttribute.CylinderSize1,
                        CylinderSize2 = salesProduction.ProductionProcessAttribute.CylinderSize2,
                        CylinderSize3 = salesProduction.ProductionProcessAttribute.CylinderSize3,
                        ScaleDownRate = salesProduction.ProductionProcessAttribute.ScaleDownRate,
                        SpaceVertical = salesProduction.ProductionProcessAttribute.SpaceVertical,
                        SpaceHorizontal = salesProduction.ProductionProcessAttribute.SpaceHorizontal,
                        RollType = salesProduction.ProductionProcessAttribute.RollType,
                        CuttingType = salesProduction.ProductionProcessAttribute.CuttingType,
                        PrintWidth = salesProduction.ProductionProcessAttribute.PrintWidth,
                        SheetPerSet = salesProduction.ProductionProcessAttribute.SheetPerSet,
                        Arrangement = salesProduction.ProductionProcessAttribute.Arrangement,
                        BacksheetNumbering = salesProduction.ProductionProcessAttribute.BacksheetNumbering,
                        EngravingType = salesProduction.ProductionProcessAttribute.EngravingType,
                        PrintingResolution = salesProduction.ProductionProcessAttribute.PrintingResolution,
                        DotDensity = salesProduction.ProductionProcessAttribute.DotDensity,
                    };
                }

                // Marks the transaction to commit when the scope is disposed. This line is reached
                // only when every write above has returned without throwing.
                scope.Complete();
            }
        }

        /// <summary>
        /// Builds one fully linked sales production for the given production order ID, with its
        /// order, line, customer, product, both attribute objects and an equipment code. The
        /// DataSet is read by fixed position: 0 sales production, 1 sales order, 2 customer, 3
        /// product, 4 sales line, 5 material attribute, 6 vendors, 7 process attribute, 8 wood
        /// patterns, 9 equipment code. Returns null when table 0 is empty.
        /// </summary>
        public SalesProduction GetSalesProductionByProductionOrderID(int productionOrderID)
        {
            // Every part starts out null and is filled only when its table has a row. Missing data
            // therefore gives a result with null parts rather than an error.
            SalesProduction salesProduction = null;

            SalesLine salesLine = null;
            SalesOrder salesOrder = null;
            Customer customer = null;
            Product product = null;

            // Filled from table 9 and copied onto the result. This is the only method here that
            // sets EquipmentCode.
            string equipmentCode = null;

            ProductionProductAttribute productionProductAttribute = null;
            List<Vendor> vendorList = new List<Vendor>();
            ProductionProcessAttribute productionProcessAttribute = null;
            List<WoodPattern> woodPatternList = new List<WoodPattern>();

            DataSet ds = _salesProductionDAL.GetSalesProductionByProductionOrderID(productionOrderID);

            #region To Customer

            // Customer, product and sales order are single objects here, each taken from the first
            // row of its table. They are built before the sales line and the sales production that
            // point to them.
            DataTable dt = ds.Tables[2];

            foreach (DataRow dr in dt.Rows)
            {
                customer = new Customer
                {
                    CustomerID = dr.Field<int>("customer_id"),
                    CustomerName = dr.Field<string>("customer_name"),
                    CustomerDescription = dr.Field<string>("customer_description")
                };
                break;
            }
            #endregion

            #region Product

            dt = ds.Tables[3];

            foreach (DataRow dr in dt.Rows)
            {
                // Product codes resolve with the same rules as in the paged lists:
                // product_type1_id and uom_id are required, product_type2_id is optional.
                product = new Product
                {
                    ProductID = dr.Field<int>("product_id"),
                    ProductNumber = dr.Field<string>("product_number"),
                    ProductName = dr.Field<string>("product_name"),
                    ProductType1 = _productType1Codes.ListOfCodes.ToList<Code>().Find(
                            delegate (Code c)
                            {
                                return c.CodeID == dr.Field<int>("product_type1_id");
                            }
                        ),
                    ProductType2 = _productType2Codes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("product_type2_id");
                        }),
                    ProductDescription = dr.Field<string>("product_description"),
                    UOM = _uomCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int>("uom_id");
                        }
                    ),
                    UnitDecimalPoint = dr.Field<int>("unit_decimal_point")
                };
                break;
            }

            #endregion

            #region To Sales Order

            // The sales order comes from table 1 and must be built after the customer, since it
            // takes that object directly.
            dt = ds.Tables[1];

            foreach (DataRow dr in dt.Rows)
            {
                // The order takes the customer built just above instead of looking one up by
                // customer_id, so the two are paired by their place in the DataSet.
                salesOrder = new SalesOrder()
                {
                    SalesOrderID = dr.Field<int>("sales_order_id"),
                    SalesOrderNumber = dr.Field<string>("sales_order_number"),
                    Customer = customer,
                    CustomerOrderNumber = dr.Field<string>("customer_order_number"),
                    OrderedDate = dr.Field<DateTime>("ordered_date"),
                    RequestedDeliveryDate = dr.Field<DateTime?>("requested_delivery_date"),
                    DeliveredDate = dr.Field<DateTime?>("delivered_date"),
                    InvoicedDate = dr.Field<DateTime?>("invoiced_date"),
                    Taxable = dr.Field<bool>("taxable"),
                    TotalPrice = double.Parse(dr["total_price"].ToString()),
                    TotalTax = double.Parse(dr["total_tax"].ToString()),
                    CreatedDate = dr.Field<DateTime>("created_date"),
                    ModifiedDate = dr.Field<DateTime>("modified_date")
                };
                break;
            }

            #endregion

            #region To Sales Line

            // The sales line comes from table 4 and links to the order and product objects already
            // built instead of matching them by ID.
            dt = ds.Tables[4];

            foreach (DataRow dr in dt.Rows)
            {
                // Because the line reuses those instances, the result's SalesLine.SalesOrder and
                // its own SalesOrder are one object. Only Qty is read here, not the production
                // quantities the paged sales-line list fills.
                salesLine = new SalesLine()
                {
                    SalesLineID = dr.Field<int>("sales_line_id"),
                    SalesOrder = salesOrder,
                    Item = product,
                    ExpectedShippingDate = dr.Field<DateTime?>("expected_shipping_date"),
                    Qty = (double)getDouble(dr["qty"]),
                };
            }

            #endregion

            #region To Vendor

            // Vendors are read before the material attribute so both vendor slots can resolve
            // against this list.
            dt = ds.Tables[6];

            foreach (DataRow dr in dt.Rows)
            {
                vendorList.Add(
                    new Vendor()
                    {
                        VendorID = dr.Field<int>("vendor_id"),
                        VendorName = dr["vendor_name"].ToString(),
                        VendorDescription = dr["vendor_description"].ToString(),
                    }
                    );
            }

            #endregion

            #region To Production Product Attribute

            // Material attributes come from table 5, first row only, with the same column rules as
            // GetProductionProductAttributeByProductID. Codes and vendors resolve to null when
            // their IDs are null or unknown.
            dt = ds.Tables[5];

            foreach (DataRow dr in dt.Rows)
            {
                productionProductAttribute = new ProductionProductAttribute()
                {
                    Material1Type = _materialTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material1_type_id");
                        }
                    ),
                    Material1BacksheetType = _backsheetTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material1_backsheet_type_id");
                        }
                    ),
                    Material1AdhesiveType = _adhesiveTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material1_adhesive_type_id");
                        }
                    ),
                    Material1Vendor = vendorList.Find(delegate (Vendor v) { return v.VendorID == dr.Field<int?>("material1_vendor_id"); }),
                    Material1Width = getDouble(dr["material1_width"]),
                    Material1Height = getDouble(dr["material1_height"]),
                    Material1NumberOfColors = dr.Field<int?>("material1_number_of_colors"),
                    Material1MaterialWidth = getDouble(dr["material1_material_width"]),
                    Material1ColorCMYK = dr.Field<bool>("material1_cmyk"),
                    Material1Color1 = dr.Field<string>("material1_color1"),
                    Material1Color2 = dr.Field<string>("material1_color2"),
                    Material1Color3 = dr.Field<string>("material1_color3"),
                    Material1Color4 = dr.Field<string>("material1_color4"),
                    Material1Color5 = dr.Field<string>("material1_color5"),
                    Material1Color6 = dr.Field<string>("material1_color6"),
                    Material1Color7 = dr.Field<string>("material1_color7"),
                    Material1Color8 = dr.Field<string>("material1_color8"),
                    Material1Color9 = dr.Field<string>("material1_color9"),
                    Material1Color10 = dr.Field<string>("material1_color10"),

                    Material2Type = _materialTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material2_type_id");
                        }
                    ),
                    Material2BacksheetType = _backsheetTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material2_backsheet_type_id");
                        }
                    ),
                    Material2AdhesiveType = _adhesiveTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("material2_adhesive_type_id");
                        }
                    ),
                    Material2Vendor = vendorList.Find(delegate (Vendor v) { return v.VendorID == dr.Field<int?>("material2_vendor_id"); }),
                    Material2Width = getDouble(dr["material2_width"]),
                    Material2Height = getDouble(dr["material2_height"]),
                    Material2NumberOfColors = dr.Field<int?>("material2_number_of_colors"),
                    Material2MaterialWidth = getDouble(dr["material2_material_width"]),
                    Material2ColorCMYK = dr.Field<bool>("material2_cmyk"),
                    Material2Color1 = dr.Field<string>("material2_color1"),
                    Material2Color2 = dr.Field<string>("material2_color2"),
                    Material2Color3 = dr.Field<string>("material2_color3"),
                    Material2Color4 = dr.Field<string>("material2_color4"),
                    Material2Color5 = dr.Field<string>("material2_color5"),
                    Material2Color6 = dr.Field<string>("material2_color6"),
                    Material2Color7 = dr.Field<string>("material2_color7"),
                    Material2Color8 = dr.Field<string>("material2_color8"),
                    Material2Color9 = dr.Field<string>("material2_color9"),
                    Material2Color10 = dr.Field<string>("material2_color10"),

                    CoatingType = _coatingTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("coating_type_id");
                        }),
                    CoatingOthers = dr.Field<string>("coating_others"),
                    PartialAdhesiveStandard = dr.Field<string>("partial_adhesive_standard"),
                    PaperTubeType = _paperTubeTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("paper_tube_type_id");
                        }),
                    FoilStandard = dr.Field<string>("foil_standard"),
                    NumberOfFoil = dr.Field<int?>("number_of_foil"),
                };

                break;
            }

            #endregion

            #region To Wood Pattern

            dt = ds.Tables[8];

            foreach (DataRow dr in dt.Rows)
            {
                woodPatternList.Add(
                    new WoodPattern()
                    {
                        WoodPatternID = dr.Field<int>("wood_pattern_id"),
                        WoodPatternCode = dr["wood_pattern_code"].ToString(),
                        WoodPatternDescription = dr["wood_pattern_description"].ToString(),
                    }
                    );
            }

            #endregion

            #region To Production Process Attribute

            // Process settings come from table 7, first row only, with the same column mapping and
            // null rules as GetProductionProcessAttributeByProductID.
            dt = ds.Tables[7];

            foreach (DataRow dr in dt.Rows)
            {
                productionProcessAttribute = new ProductionProcessAttribute()
                {
                    EquipmentType = _equipmentTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("equipment_type_id");
                        }
                    ),
                    CylinderPhi = getDouble(dr["cylinder_phi"]),
                    CylinderSize1 = getDouble(dr["cylinder_size1"]),
                    CylinderSize2 = getDouble(dr["cylinder_size2"]),
                    CylinderSize3 = getDouble(dr["cylinder_size3"]),
                    ScaleDownRate = getDouble(dr["scale_down_rate"]),
                    PrintWidth = getDouble(dr["print_width"]),
                    SpaceVertical = getDouble(dr["space_vertical"]),
                    SpaceHorizontal = getDouble(dr["space_horizontal"]),
                    RollType = _rollTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("roll_type_id");
                        }
                    ),
                    CuttingType = _cuttingTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("cutting_type_id");
                        }
                    ),
                    SheetPerSet = dr.Field<int?>("sheet_per_set"),
                    Arrangement = dr.Field<string>("arrangement"),
                    BacksheetNumbering = dr.Field<string>("backsheet_numbering"),
                    EngravingType = _engravingTypeCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("engraving_type_id");
                        }
                    ),
                    PrintingResolution = _printingResolutionCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("printing_resolution_id");
                        }
                    ),
                    DotDensity = _dotDensityCodes.ListOfCodes.ToList<Code>().Find(
                        delegate (Code c)
                        {
                            return c.CodeID == dr.Field<int?>("dot_density_id");
                        }
                    ),
                };

                break;
            }

            #endregion

            #region Equipment Code

            // Only the first equipment_code is taken. Field<string> gives null for a DBNull cell,
            // and an empty table leaves equipmentCode null.
            dt = ds.Tables[9];

            foreach (DataRow dr in dt.Rows)
            {
                equipmentCode = dr.Field<string>("equipment_code");
                break;
            }

            #endregion

            #region To Sales Production

            // The sales production is assembled last, because it takes every object built above.
            // It shares the customer and product instances with the order and the line.
            dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                // production_status_id and created_date are read as non-nullable, so table 0's row
                // must carry both. sales_production_id and due_date may be null.
                salesProduction = new SalesProduction()
                {
                    SalesProductionID = dr.Field<int?>("sales_production_id"),
                    SalesOrder = salesOrder,
                    SalesLine = salesLine,
                    Customer = customer,
                    Product = product,
                    DueDate = dr.Field<DateTime?>("due_date"),
                    QtyRequested = getDouble(dr["qty_requested"]),
                    QtyProduced = getDouble(dr["qty_produced"]),
                    ProductionStatus = _productionStatusCodes.ListOfCodes.ToList<Code>().Find(delegate (Code c) { return c.CodeID == dr.Field<int>("production_status_id"); }),
                    CreatedDate = dr.Field<DateTime>("created_date"),
                    ProductionProductAttribute = productionProductAttribute,
                    ProductionProcessAttribute = productionProcessAttribute,
                    EquipmentCode = equipmentCode,
                };

                break;
            }

            #endregion

            return salesProduction;
        }

        /// <summary>
        /// Searches sales productions by product, customer, sales order number and due-date range;
        /// the filtering itself is done by the data layer. For each row the full sales order is
        /// fetched through the sales-order service, so 30 rows mean 30 calls even when rows share
        /// an order. SalesLine is then picked from that order's SalesLines by ID.
        /// </summary>
        public ObservableCollection<SalesProduction> GetSalesProductions(int productID, int customerID, string salesOrderNumber, DateTime fromDueDate, DateTime toDueDate)
        {
            ObservableCollection<SalesProduction> salesProductionList = new ObservableCollection<SalesProduction>();

            // Unlike the other reads, this query returns a single DataTable, and every linked
            // object comes from the sales-order service rather than from extra tables.
            DataTable dt = _salesProductionDAL.GetSalesProductions(productID, customerID, salesOrderNumber, fromDueDate, toDueDate);

            foreach (DataRow dr in dt.Rows)
            {
                SalesProduction salesProduction = new SalesProduction();

                // sales_production_id is read with non-nullable Field<int> here, and due_date
                // below with Field<DateTime>. A DBNull in either throws InvalidCastException
                // instead of mapping to null.
                salesProduction.SalesProductionID = dr.Field<int>("sales_production_id");
                // The result is used right away through SalesLines, so the service must return an
                // order with a non-null SalesLines collection for every sales_order_id. Each row
                // gets its own SalesOrder instance, even for a repeated order ID.
                salesProduction.SalesOrder = _salesOrderService.GetSalesOrderByID(dr.Field<int>("sales_order_id"));
                // The lambda rereads sales_line_id for each line tested. A line ID that is not
                // among the order's lines leaves SalesLine null.
                salesProduction.SalesLine = salesProduction.SalesOrder.SalesLines.ToList<SalesLine>().Find(c => c.SalesLineID == dr.Field<int>("sales_line_id"));
                salesProduction.DueDate = dr.Field<DateTime>("due_date");
                // Only the IDs, due date and the two quantities are filled here. Customer,
                // Product, ProductionStatus and both attribute objects are left unset on these
                // results.
                salesProduction.QtyRequested = getDouble(dr["qty_requested"]);
                salesProduction.QtyProduced = getDouble(dr["qty_produced"]);

                salesProductionList.Add(salesProduction);
            }

            return salesProductionList;
        }
    }
}
