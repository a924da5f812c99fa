/*
 * Creates one sales order with two productions per test, A due at Due and B three days later. It
 * then checks the production search, the saving, editing and removal of conformity rows, the paged
 * and sorted record search, and the details dialog's answer to a removal. Every test gets a fresh
 * instance, so the constructor inserts new rows under a unique order number, and the asserts look
 * only at those. Rows are written through InsertConformity and DeleteConformity, each row's Action
 * marking what it needs, and read back through GetConformityRecord.
 */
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
using BELTATRO.Module.Production.Services;
using BELTATRO.Module.Production.ViewModels;
using Prism.Services.Dialogs;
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
        /// <summary>
        /// Three days ahead at 15:00, so a search ending on Due.Date finds A only because the end
        /// date covers that whole day.
        /// </summary>
        private static readonly DateTime Due = DateTime.Today.AddDays(3).AddHours(15);
        /// <summary>
        /// Made once per instance and handed both to the service and to Row, so a code read back
        /// can be compared by reference with these lists' entries.
        /// </summary>
        private readonly OccurrenceTypeCodes _occurrences = new OccurrenceTypeCodes(TestDatabase.CodeService);
        private readonly DefectiveTypeCodes _defectiveTypes = new DefectiveTypeCodes(TestDatabase.CodeService);
        private readonly DefectiveReasonCodes _reasons = new DefectiveReasonCodes(TestDatabase.CodeService);
        private readonly DisposalRecordCodes _disposals = new DisposalRecordCodes(TestDatabase.CodeService);
        private readonly SalesProductionService _salesProductionService;
        private readonly ConformityService _service;
        /// <summary>
        /// Searches pass _number.Substring(2), the number without its first two characters, to
        /// check that a part of a number matches.
        /// </summary>
        private readonly string _number = TestDatabase.Unique("SO");
        private readonly int _customerID, _productA, _productB, _spA, _spB;
        /// <summary>
        /// Filled by reference on each GetConformityRecord call; _filtered counts the rows that
        /// match, and _total is only checked to be at least the four rows inserted.
        /// </summary>
        private uint _total, _filtered;

        public ConformityTests()
        {
            var cs = TestDatabase.CodeService;
            var t2 = new ProductType2Codes(cs);
            _salesProductionService = TestDatabase.SalesProductionService(new MaterialTypeCodes(cs), new ProductionOrderStatusCodes(cs), new EngravingTypeCodes(cs));
            _service = new ConformityService(new ConformityDAL(), new SalesOrderService(new SalesOrderDAL(), new ProductType1Codes(cs), t2, new UOMCodes(cs)),
                _salesProductionService, new CustomerService(new CustomerDAL()), t2, _occurrences, _defectiveTypes, _disposals, _reasons);

            SalesOrder order = TestDatabase.NewSalesOrder(_number, DateTime.Today);
            _customerID = order.Customer.CustomerID;
            // Inserts a sales line for a new product and a sales production for that line with
            // status 0, giving the product ID through out and returning the production ID.
            int Production(out int product, DateTime due)
            {
                product = TestDatabase.NewProduct(TestDatabase.Unique("P")).ProductID;
                int line = TestDatabase.Scalar("INSERT INTO sales_line (sales_order_id, product_id) VALUES (@o, @p) RETURNING sales_line_id", "o", order.SalesOrderID, "p", product);
                return TestDatabase.Scalar(@"INSERT INTO sales_production (sales_order_id, sales_line_id, product_id, due_date, production_status_id)
                    VALUES (@o, @l, @p, @d, 0) RETURNING sales_production_id", "o", order.SalesOrderID, "l", line, "p", product, "d", due);
            }
            _spA = Production(out _productA, Due);
            _spB = Production(out _productB, Due.AddDays(3));
        }

        /// <summary>
        /// Returns the IDs of the productions found, in their returned order; the tests pass 0 or
        /// an empty string for a criterion they don't use.
        /// </summary>
        private int?[] Found(int productID, int customerID, string number, DateTime from, DateTime to) =>
            _salesProductionService.GetSalesProductions(productID, customerID, number, from, to).Select(sp => sp.SalesProductionID).ToArray();

        /// <summary>A row as the details dialog adds it, with the defective type of its reason.</summary>
        private Conformity Row(DateTime date, string reason, string worker, string disposal)
        {
            // The defective type is the code type whose ID is the reason's sub code type, so
            // reason and type agree; a null disposal name gives a null DisposalRecord through
            // SingleOrDefault.
            Code reasonCode = _reasons.ListOfCodes.Single(c => c.CodeName == reason);
            return new Conformity { Action = ListAction.Insert, ConformityDate = date, WorkerName = worker, Qty = 2, Price = 1.5, Result = "sorted out",
                OccurrenceType = _occurrences.ListOfCodes.Single(c => c.CodeName == "Customer"), DefectiveReason = reasonCode,
                DefectiveType = _defectiveTypes.ListOfCodeTypes.Single(t => t.CodeTypeID == reasonCode.SubCodeTypeID),
                DisposalRecord = _disposals.ListOfCodes.SingleOrDefault(c => c.CodeName == disposal) };
        }

        /// <summary>
        /// The window from Due to Due covers only A's due day, so B, three days later, is left out
        /// and Single holds.
        /// </summary>
        private SalesProduction ProductionA() => _salesProductionService.GetSalesProductions(_productA, 0, "", Due, Due).Single();

        private ObservableCollection<Conformity> Records(uint page, uint rows, string number = null, string worker = null, CodeType defectiveType = null,
            bool? byDate = null, bool? byReason = null)
        {
            // Both dates are today and the customer is this test's, so the row dated two days
            // ahead and other customers' rows stay out.
            return _service.GetConformityRecord(page, rows, DateTime.Today, DateTime.Today, number, null, new Customer { CustomerID = _customerID }, null,
                defectiveType, null, null, worker, byDate, null, null, null, null, null, byReason, null, ref _total, ref _filtered);
        }

        [Fact]
        public void ProductionsAreFoundByCustomerProductSalesOrderNumberAndDueDates()
        {
            Assert.Equal(new int?[] { _spA, _spB }, Found(0, _customerID, "", Due, Due.AddDays(3)));
            Assert.Equal(new int?[] { _spB }, Found(_productB, 0, "", Due, Due.AddDays(3)));
            Assert.Equal(new int?[] { _spA, _spB }, Found(0, 0, _number.Substring(2), Due, Due.AddDays(3)));
            // The end date covers its whole day.
            Assert.Equal(new int?[] { _spA }, Found(0, _customerID, "", Due.Date, Due.Date));
            // A falls before the start and B after the end's day, so nothing is found.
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
            // Table 1 holds the production's rows, and their IDs are used to edit and remove the
            // stored rows below.
            var ids = ds.Tables[1].Rows.Cast<System.Data.DataRow>().Select(r => (int)r["conformity_id"]).ToArray();
            Assert.Equal(2, ids.Length);

            var edited = Row(DateTime.Today.AddHours(11), "Width", "park", "Scrap");
            edited.ConformityID = ids[0];
            edited.Action = ListAction.Update;
            // A production rebuilt from IDs alone: the first stored row is marked Update with new
            // values, and the second is marked Delete.
            var reloaded = new SalesProduction { SalesProductionID = _spA, ConformityList = { edited, new Conformity { ConformityID = ids[1], Action = ListAction.Delete } } };
            _service.InsertConformity(reloaded, User);
            // InsertConformity gets the list first and DeleteConformity after it; afterwards only
            // the updated row is found.
            _service.DeleteConformity(reloaded.ConformityList);

            var record = Assert.Single(Records(1, 10));
            // Width's defective type reads back as Dimension; the quantity 2, the price 1.5 and
            // the result come from Row.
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
            // Three rows fall today at 9, 10 and 11, and one falls two days ahead, which the
            // today-only search leaves out.
            _service.InsertConformity(sp, User);

            // byDate true returns the newest first: page 1 of size 2 holds 11 and 10, page 2 holds
            // the remaining 9, and _filtered is 3.
            Assert.Equal(new[] { 11, 10 }, Records(1, 2, byDate: true).Select(c => c.ConformityDate.Hour));
            Assert.Equal(3u, _filtered);
            Assert.True(_total >= 4);
            Assert.Equal(new[] { 9 }, Records(2, 2, byDate: true).Select(c => c.ConformityDate.Hour));
            Assert.Equal(new[] { "Scratch", "Stain", "Width" }, Records(1, 10, byReason: false).Select(c => c.DefectiveReason.CodeName));
            // The worker text ki matches kim as part of the name.
            Assert.Equal(new[] { 11, 9 }, Records(1, 10, worker: "ki", byDate: true).Select(c => c.ConformityDate.Hour));
            // The number part and the Dimension type leave only the Width row at 10.
            Assert.Equal(new[] { 10 }, Records(1, 10, _number.Substring(2), defectiveType: _defectiveTypes.ListOfCodeTypes.Single(t => t.CodeTypeName == "Dimension"))
                .Select(c => c.ConformityDate.Hour));
            // A row without a disposal record resolves it to null, the others to the shared code.
            var records = Records(1, 10, byDate: false);
            // byDate false puts the oldest first, so index 0 is the 9 o'clock Rework row and index
            // 1 is the 10 o'clock row without a disposal.
            Assert.Null(records[1].DisposalRecord);
            Assert.Same(_disposals.ListOfCodes.Single(c => c.CodeName == "Rework"), records[0].DisposalRecord);
        }

        [Fact]
        public void StoredRowsAnsweredNoToRemovalKeepTheirActions()
        {
            var edited = new Conformity { ConformityID = 1, Action = ListAction.Update, IsSelected = true };
            var unchanged = new Conformity { ConformityID = 2, Action = ListAction.None, IsSelected = true };
            // Two stored, ticked rows, one already marked Update, with a dialog service that
            // answers No.
            var dialog = new ConformityDetailsDialogViewModel(_service, User, _occurrences, _defectiveTypes, _disposals, _reasons, null, new AnsweringNo(), null)
                { Entity = new SalesProduction { ConformityList = { edited, unchanged } } };

            dialog.RemoveRowCommand.Execute(null);

            // After the answer No, both Actions are as they were: Update and None.
            Assert.Equal(new[] { ListAction.Update, ListAction.None }, new[] { edited.Action, unchanged.Action });
        }

        private class AnsweringNo : IDialogService
        {
            /// <summary>
            /// Calls the callback at once with No, so the dialog's handling runs before ShowDialog
            /// returns.
            /// </summary>
            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => callback(new DialogResult(ButtonResult.No));
            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName) => callback(new DialogResult(ButtonResult.No));
        }
    }
}
