using System;
using System.Collections.ObjectModel;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Services;
using BELTATRO.DAL;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.Services;
using Npgsql;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>
    /// Conformity rows of a sales order's two productions (products A and B). ConformityService.GetConformities builds a
    /// CollectionViewSource per row (WPF), so rows are read back through its DAL part and the record search.
    /// </summary>
    public class ConformityTests
    {
        private static readonly AppUser User = new AppUser { AppUserID = 1 };
        private static readonly DateTime Due = DateTime.Today.AddDays(3).AddHours(15);
        private readonly OccurrenceTypeCodes _occurrences = new OccurrenceTypeCodes(TestDatabase.CodeService);
        private readonly DefectiveTypeCodes _defectiveTypes = new DefectiveTypeCodes(TestDatabase.CodeService);
        private readonly DefectiveReasonCodes _reasons = new DefectiveReasonCodes(TestDatabase.CodeService);
        private readonly DisposalRecordCodes _disposals = new DisposalRecordCodes(TestDatabase.CodeService);
        private readonly SalesProductionService _salesProductionService;
        private readonly ConformityService _service;
        private readonly string _number = TestDatabase.Unique("SO");
        private readonly int _customerID, _productA, _productB, _spA, _spB;

        public ConformityTests()
        {
            var cs = TestDatabase.CodeService;
            var t1 = new ProductType1Codes(cs);
            var t2 = new ProductType2Codes(cs);
            var uom = new UOMCodes(cs);
            var salesOrderService = new SalesOrderService(new SalesOrderDAL(), t1, t2, uom);
            _salesProductionService = new SalesProductionService(new SalesProductionDAL(), new ProductionOrderDAL(), new ProductDAL(), salesOrderService, uom, t1, t2,
                new ProductionStatusCodes(cs), new MaterialTypeCodes(cs), new BackSheetTypeCodes(cs), new AdhesiveTypeCodes(cs), new CoatingTypeCodes(cs),
                new IsPartialAdhesiveCodes(cs), new PaperTubeTypeCodes(cs), new FoilTypeCodes(cs), new EquipmentTypeCodes(cs), new RollTypeCodes(cs),
                new CuttingTypeCodes(cs), new ProductionOrderStatusCodes(cs), new EngravingTypeCodes(cs), new PrintingResolutionCodes(cs), new DotDensityCodes(cs));
            _service = new ConformityService(new ConformityDAL(), salesOrderService, _salesProductionService, new CustomerService(new CustomerDAL()), t2,
                _occurrences, _defectiveTypes, _disposals, _reasons);

            _customerID = Insert("INSERT INTO customer (customer_name) VALUES (@p0) RETURNING customer_id", TestDatabase.Unique("C"));
            int order = Insert("INSERT INTO sales_order (sales_order_number, customer_id) VALUES (@p0, @p1) RETURNING sales_order_id", _number, _customerID);
            int Production(out int product, DateTime due)
            {
                product = Insert("INSERT INTO product (product_number, product_name, product_type1_id, uom_id) VALUES (@p0, @p0, 0, 0) RETURNING product_id", TestDatabase.Unique("P"));
                int line = Insert("INSERT INTO sales_line (sales_order_id, product_id) VALUES (@p0, @p1) RETURNING sales_line_id", order, product);
                return Insert(@"INSERT INTO sales_production (sales_order_id, sales_line_id, product_id, due_date, production_status_id)
                    VALUES (@p0, @p1, @p2, @p3, 0) RETURNING sales_production_id", order, line, product, due);
            }
            _spA = Production(out _productA, Due);
            _spB = Production(out _productB, Due.AddDays(3));
        }

        /// <summary>Runs an INSERT ... RETURNING id with the values as @p0, @p1, ... (rows no service of the program writes).</summary>
        internal static int Insert(string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(DataAccess.ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("p" + i, values[i]);
                return (int)command.ExecuteScalar();
            }
        }

        private int?[] Found(int productID, int customerID, string number, DateTime from, DateTime to) =>
            _salesProductionService.GetSalesProductions(productID, customerID, number, from, to).Select(sp => sp.SalesProductionID).ToArray();

        /// <summary>A row as the details dialog adds it, with the defective type of its reason.</summary>
        private Conformity Row(DateTime date, string reason, string worker, string disposal)
        {
            Code reasonCode = _reasons.ListOfCodes.Single(c => c.CodeName == reason);
            return new Conformity { Action = ListAction.AddedNew, ConformityDate = date, WorkerName = worker, Qty = 2, Price = 1.5, Result = "sorted out",
                OccurrenceType = _occurrences.ListOfCodes.Single(c => c.CodeName == "Customer"), DefectiveReason = reasonCode,
                DefectiveType = _defectiveTypes.ListOfCodeTypes.Single(t => t.CodeTypeID == reasonCode.SubCodeTypeID),
                DisposalRecord = _disposals.ListOfCodes.SingleOrDefault(c => c.CodeName == disposal) };
        }

        private SalesProduction ProductionA() => _salesProductionService.GetSalesProductions(_productA, 0, "", Due, Due).Single();

        private ObservableCollection<Conformity> Records(uint page, uint rows, string number = null, string worker = null, CodeType defectiveType = null,
            bool? byDate = null, bool? byReason = null)
        {
            uint total = 0, filtered = 0;
            return _service.GetConformityRecord(page, rows, DateTime.Today, DateTime.Today.AddDays(1), number, null, new Customer { CustomerID = _customerID }, null,
                defectiveType, null, null, worker, byDate, null, null, null, null, null, byReason, null, ref total, ref filtered);
        }

        [Fact]
        public void ProductionsAreFoundByCustomerProductSalesOrderNumberAndDueDates()
        {
            Assert.Equal(new int?[] { _spA, _spB }, Found(0, _customerID, "", Due, Due.AddDays(3)));
            Assert.Equal(new int?[] { _spB }, Found(_productB, 0, "", Due, Due.AddDays(3)));
            Assert.Equal(new int?[] { _spA, _spB }, Found(0, 0, _number.Substring(2), Due, Due.AddDays(3)));
            // The end date covers its whole day.
            Assert.Equal(new int?[] { _spA }, Found(0, _customerID, "", Due.Date, Due.Date));
            Assert.Empty(Found(0, _customerID, "", Due.AddDays(1), Due.AddDays(2)));
            var sp = ProductionA();
            Assert.Equal((_customerID, _productA), (sp.SalesOrder.Customer.CustomerID, sp.SalesLine.Item.ProductID));
        }

        [Fact]
        public void ConformityRowsAreAddedEditedRemovedAndSaved()
        {
            var sp = ProductionA();
            sp.ConformityList.Add(Row(DateTime.Today.AddHours(9), "Scratch", "kim", "Rework"));
            sp.ConformityList.Add(Row(DateTime.Today.AddHours(10), "Stain", "lee", null));
            _service.InsertConformity(sp, User);
            // What GetConformities reads: table 0 the production, table 1 its rows.
            var ds = new ConformityDAL().GetConformities(_spA);
            Assert.Equal((sp.SalesOrder.SalesOrderID, sp.SalesLine.SalesLineID), ((int)ds.Tables[0].Rows[0]["sales_order_id"], (int)ds.Tables[0].Rows[0]["sales_line_id"]));
            var ids = ds.Tables[1].Rows.Cast<System.Data.DataRow>().Select(r => (int)r["conformity_id"]).ToArray();
            Assert.Equal(2, ids.Length);

            var edited = Row(DateTime.Today.AddHours(11), "Width", "park", "Scrap");
            edited.ConformityID = ids[0];
            edited.Action = ListAction.UpdatedEntity;
            var reloaded = new SalesProduction { SalesProductionID = _spA, ConformityList = { edited, new Conformity { ConformityID = ids[1], Action = ListAction.Deleted } } };
            _service.InsertConformity(reloaded, User);
            _service.DeleteConformity(reloaded.ConformityList);

            var record = Assert.Single(Records(1, 10));
            Assert.Equal((11, "Width", "Dimension", "park", "Scrap", 2d, 1.5, "sorted out"), (record.ConformityDate.Hour, record.DefectiveReason.CodeName,
                record.DefectiveType.CodeTypeName, record.WorkerName, record.DisposalRecord.CodeName, record.Qty.Value, record.Price.Value, record.Result));
            Assert.Equal((_productA, _customerID, _number), (record.Product.ProductID, record.Customer.CustomerID, record.SalesProduction.SalesOrder.SalesOrderNumber));
        }

        [Fact]
        public void ConformityRecordsAreSearchedSortedAndPaged()
        {
            var sp = ProductionA();
            sp.ConformityList.Add(Row(DateTime.Today.AddHours(9), "Stain", "kim", "Rework"));
            sp.ConformityList.Add(Row(DateTime.Today.AddHours(10), "Width", "lee", null));
            sp.ConformityList.Add(Row(DateTime.Today.AddHours(11), "Scratch", "kim", "Scrap"));
            sp.ConformityList.Add(Row(DateTime.Today.AddDays(2), "Scratch", "kim", "Scrap"));
            _service.InsertConformity(sp, User);

            uint total = 0, filtered = 0;
            var page1 = _service.GetConformityRecord(1, 2, DateTime.Today, DateTime.Today.AddDays(1), null, null, new Customer { CustomerID = _customerID }, null,
                null, null, null, null, true, null, null, null, null, null, null, null, ref total, ref filtered);
            Assert.Equal(new[] { 11, 10 }, page1.Select(c => c.ConformityDate.Hour));
            Assert.Equal(3u, filtered);
            Assert.True(total >= 4);
            Assert.Equal(new[] { 9 }, Records(2, 2, byDate: true).Select(c => c.ConformityDate.Hour));
            Assert.Equal(new[] { "Scratch", "Stain", "Width" }, Records(1, 10, byReason: false).Select(c => c.DefectiveReason.CodeName));
            Assert.Equal(new[] { 11, 9 }, Records(1, 10, worker: "ki", byDate: true).Select(c => c.ConformityDate.Hour));
            Assert.Equal(new[] { 10 }, Records(1, 10, _number.Substring(2), defectiveType: _defectiveTypes.ListOfCodeTypes.Single(t => t.CodeTypeName == "Dimension"))
                .Select(c => c.ConformityDate.Hour));
            // A row without a disposal record resolves it to null, the others to the shared code.
            var records = Records(1, 10, byDate: false);
            Assert.Null(records[1].DisposalRecord);
            Assert.Same(_disposals.ListOfCodes.Single(c => c.CodeName == "Rework"), records[0].DisposalRecord);
        }
    }
}
