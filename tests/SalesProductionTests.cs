/*
 * Integration tests of sales-production requests. Sales orders, lines, products and vendors are
 * seeded through TestDatabase, partly with raw SQL. Requests are saved either directly through
 * SalesProductionService or through SalesProductionDialogViewModel's SaveCommand, opened as its
 * caller does. Results are read back through the service, ProductionOrderService, the details view
 * model and SQL queries. The static fields create codes and one process once per class, before any
 * instance builds its code lists, so the lists each instance passes to the services already hold
 * those codes.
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
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>
    /// The sales-production screens through SalesProductionService, ProductionOrderService, the dialog's view model and the
    /// details pane's; the list view models' CollectionView and message paths need WPF.
    /// </summary>
    public class SalesProductionTests
    {
        private static readonly CodeService Codes = TestDatabase.CodeService;
        private static readonly AppUser User = new AppUser { AppUserID = 1 };
        // The attribute code lists are seeded empty.
        private static readonly int MaterialID = NewCode("MaterialType"), OtherMaterialID = NewCode("MaterialType"), EngravingID = NewCode("EngravingType");
        /// <summary>
        /// The single process used by every order that Order builds.
        /// </summary>
        private static readonly ManufacturingProcess Process = TestDatabase.NewProcess(false);

        /// <summary>
        /// These instance lists are loaded after the static codes exist, so Material(MaterialID)
        /// finds them.
        /// </summary>
        private readonly MaterialTypeCodes _materialTypes = new MaterialTypeCodes(Codes);
        private readonly EngravingTypeCodes _engravingTypes = new EngravingTypeCodes(Codes);
        private readonly ProductionOrderStatusCodes _statuses = new ProductionOrderStatusCodes(Codes);
        private readonly SalesProductionService _service;
        private readonly ProductionOrderService _orders;

        public SalesProductionTests()
        {
            // The service gets the same list objects the dialog gets, which lets returned codes be
            // compared with Assert.Same.
            _service = TestDatabase.SalesProductionService(_materialTypes, _statuses, _engravingTypes);
            _orders = new ProductionOrderService(new ProductionOrderDAL(), _statuses);
        }

        private static int NewCode(string codeType)
        {
            // AddCode returns the new code's ID.
            return Codes.AddCode(new Code { CodeType = Codes.GetCodeTypeByName(codeType), CodeName = TestDatabase.Unique("c") }, User);
        }

        // No service of the program writes sales lines. The customer and product are named by the order's number; the line
        // returned is the first of the order's lines.
        private static SalesLine NewLine(int lines = 1, DateTime? orderedDate = null)
        {
            string name = TestDatabase.Unique("so");
            SalesOrder order = TestDatabase.NewSalesOrder(name, orderedDate ?? DateTime.Now);
            Product item = TestDatabase.NewProduct(name);
            // generate_series(1, @lines) repeats the select, so lines = 3 writes three rows of
            // quantity 10 for one order and product.
            return new SalesLine { SalesOrder = order, Item = item, SalesLineID = TestDatabase.Scalar(@"INSERT INTO sales_line (sales_order_id, product_id, qty)
                SELECT @o, @p, 10 FROM generate_series(1, @lines) RETURNING sales_line_id", "o", order.SalesOrderID, "p", item.ProductID, "lines", lines) };
        }

        private ProductionOrder Order(int step)
        {
            // IsLastProcess is true only for step 2, so Order(1) and Order(2) make a two-step
            // chain. Each order has Qty 5 and status New.
            return new ProductionOrder { Action = ListAction.Insert, ManufacturingProcess = Process, ProcessOrder = step, IsLastProcess = step == 2, Qty = 5,
                ProductionOrderStatus = _statuses.ListOfCodes.First(c => c.CodeName == "New") };
        }

        private static SalesProduction Request(SalesLine line, params ProductionOrder[] orders)
        {
            // Both attributes are marked Insert so a save writes them. The requested quantity is
            // 5.
            return new SalesProduction { Action = ListAction.Insert, SalesOrder = line.SalesOrder, SalesLine = line, Product = line.Item, QtyRequested = 5,
                ProductionProductAttribute = new ProductionProductAttribute { Action = ListAction.Insert },
                ProductionProcessAttribute = new ProductionProcessAttribute { Action = ListAction.Insert },
                ProductionOrderList = new ObservableCollection<ProductionOrder>(orders) };
        }

        /// <summary>
        /// The code is taken from this instance's list, the same object the service resolves stored
        /// codes to.
        /// </summary>
        private Code Material(int id) => _materialTypes.ListOfCodes.First(c => c.CodeID == id);

        /// <summary>Opens the dialog as SalesProductionList does (Edit with a request read by sales line).</summary>
        private SalesProductionDialogViewModel Dialog(SalesLine line, SalesProduction salesProduction = null, AppUser user = null)
        {
            var dialog = new SalesProductionDialogViewModel(_service, _orders, user ?? User, _materialTypes, new BackSheetTypeCodes(Codes), new AdhesiveTypeCodes(Codes),
                new CoatingTypeCodes(Codes), new PaperTubeTypeCodes(Codes), _engravingTypes, new PrintingResolutionCodes(Codes), new DotDensityCodes(Codes),
                new VendorService(new VendorDAL()));
            // Create mode is used when no request is given and Edit mode otherwise, with the sales
            // line passed in both cases.
            var parameters = new DialogParameters { { "mode", salesProduction == null ? Mode.Create : Mode.Edit }, { "Source", "SalesProduction" }, { "SalesLine", line } };
            if (salesProduction != null)
                parameters.Add("SalesProduction", salesProduction);
            dialog.OnDialogOpened(parameters);
            return dialog;
        }

        private SalesProduction Stored(SalesLine line)
        {
            // Assert.Single fails unless the line has exactly one request, which also checks that
            // edits save in place.
            SalesProduction salesProduction = Assert.Single(_service.GetSalesProductionsBySalesLine(line));
            // The product is set from the line's item, which the dialog and the attribute lookups
            // below use.
            salesProduction.Product = line.Item;
            return salesProduction;
        }

        [Fact]
        public void SalesLinesArePagedWithTheirOrderCustomerAndItemAndTheCounts()
        {
            // The far-future order date is meant to put this order's three lines first. With size
            // 2, page 1 holds two of them and page 2 starts with the third.
            SalesLine line = NewLine(3, new DateTime(2999, 12, 31));
            uint total = 0, filtered = 0;
            // The count is taken before paging, and total must lie between it and the count taken
            // afterwards.
            int before = TestDatabase.Scalar("SELECT count(*)::int FROM sales_line");

            var first = _service.GetSalesLineListByPage(1, 2, ref total, ref filtered);
            var second = _service.GetSalesLineListByPage(2, 2, ref total, ref filtered);

            Assert.Equal(2, first.Count);
            Assert.All(first.Concat(second.Take(1)), l => Assert.Equal(line.SalesOrder.SalesOrderNumber, l.SalesOrder.SalesOrderNumber));
            Assert.DoesNotContain(second[0].SalesLineID, first.Select(l => l.SalesLineID));
            Assert.Equal(line.SalesOrder.SalesOrderNumber, first[0].SalesOrder.Customer.CustomerName);
            Assert.Equal(line.SalesOrder.SalesOrderNumber, first[0].Item.ProductName);
            Assert.Equal("EA", first[0].Item.UOM.CodeName);
            Assert.InRange(total, (uint)before, (uint)TestDatabase.Scalar("SELECT count(*)::int FROM sales_line"));
            // Without a search, filtered equals total.
            Assert.Equal(total, filtered);
        }

        [Fact]
        public void ALinesRequestsComeWithTheirStatusAndTheirOrders()
        {
            SalesLine line = NewLine();
            // A request with neither attribute, stored or its own.
            SalesProduction request = Request(line, Order(2), Order(1));
            request.ProductionProductAttribute = null;
            request.ProductionProcessAttribute = null;
            _service.SaveSalesProduction(request, null, null, User);

            SalesProduction stored = Stored(line);
            var orders = _orders.GetProductionOrdersBySalesProduction(stored);

            Assert.Equal(5, stored.QtyRequested);
            // The request's status comes from ProductionStatusCodes, a separate list from the
            // order statuses in _statuses.
            Code requestNew = new ProductionStatusCodes(Codes).ListOfCodes.First(c => c.CodeName == "New");
            Assert.Equal(requestNew.CodeID, stored.ProductionStatus.CodeID);
            // Looking a request up through one of its orders' IDs returns the same status.
            Assert.Equal(requestNew.CodeID, _service.GetSalesProductionByProductionOrderID(orders[0].ProductionOrderID).ProductionStatus.CodeID);
            Assert.Equal(new[] { 1, 2 }, orders.Select(o => o.ProcessOrder));
            Assert.Equal(Process.ManufacturingProcessName, orders[0].ManufacturingProcess.ManufacturingProcessName);
            // The order's status resolves to the very object in _statuses.
            Assert.Same(_statuses.ListOfCodes.First(c => c.CodeName == "New"), orders[1].ProductionOrderStatus);
        }

        [Fact]
        public void TheDialogCreatesARequestWithItsAttributesForALine()
        {
            SalesLine line = NewLine();
            // No service of the program writes vendors.
            int vendorID = TestDatabase.Scalar("INSERT INTO vendor (vendor_name) VALUES (@n) RETURNING vendor_id", "n", TestDatabase.Unique("v"));
            SalesProductionDialogViewModel dialog = Dialog(line);
            IDialogResult result = null;
            // The handler captures the result the dialog raises when the save closes it.
            dialog.RequestClose += r => result = r;
            dialog.Entity.QtyRequested = 7;
            dialog.Entity.ProductionProductAttribute.Material1Type = Material(MaterialID);
            // The second vendor is set on the dialog itself and chosen from its Vendors list, yet
            // it is stored on the product attribute.
            dialog.Material2Vendor = dialog.Vendors.Single(v => v.VendorID == vendorID);
            dialog.Entity.ProductionProcessAttribute.EngravingType = _engravingTypes.ListOfCodes.First(c => c.CodeID == EngravingID);

            dialog.SaveCommand.Execute(null);

            SalesProduction stored = Stored(line);
            Assert.Equal(ButtonResult.OK, result.Result);
            // The closing result carries the saved request under "SalesProduction".
            Assert.Equal(stored.SalesProductionID, result.Parameters.GetValue<SalesProduction>("SalesProduction").SalesProductionID);
            Assert.Equal(7, stored.QtyRequested);
            Assert.Same(Material(MaterialID), _service.GetProductionProductAttributeByProductID(stored, line.Item).Material1Type);
            Assert.Equal(vendorID, _service.GetProductionProductAttributeByProductID(stored, line.Item).Material2Vendor.VendorID);
            Assert.Equal(EngravingID, _service.GetProductionProcessAttributeByProductID(stored, line.Item).EngravingType.CodeID);
            // The product's own copy, which the next new request of the product starts from.
            Assert.Same(Material(MaterialID), Dialog(line).Entity.ProductionProductAttribute.Material1Type);
        }

        [Fact]
        public void TheDetailsPaneShowsARequestsOrdersAsSavedByTheirMarks()
        {
            SalesLine line = NewLine();
            _service.SaveSalesProduction(Request(line, Order(1), Order(2), Order(3)), null, null, User);
            SalesProductionDialogViewModel dialog = Dialog(line, Stored(line));
            // The first order is marked Delete, and the second is changed to 8 and marked Update.
            // The third is changed to 6 but left unmarked, so it is not written. The pane
            // therefore shows 8, 5.
            dialog.Entity.ProductionOrderList[0].Action = ListAction.Delete;
            dialog.Entity.ProductionOrderList[1].Qty = 8;
            dialog.Entity.ProductionOrderList[1].Action = ListAction.Update;
            dialog.Entity.ProductionOrderList[2].Qty = 6;
            dialog.SaveCommand.Execute(null);

            var details = new SalesProductionDetailsViewModel(_orders, User, new EventAggregator(), null);
            details.OnNavigatedTo(new NavigationContext(new NavigationParameters { { "Command", "Show" }, { "HashCode", 1 }, { "EntityCount", 1 }, { "SalesProduction", Stored(line) } }));

            Assert.Equal(new double?[] { 8, 5 }, details.Entity.ProductionOrderList.Select(o => o.Qty));
        }

        [Fact]
        public void AnEditIsSavedInPlaceAndRewritesTheProductLevelAttributeOnlyWhenAFieldDiffers()
        {
            SalesLine line = NewLine();
            // The first save, by the default user 1, creates the line's product-level attribute
            // row.
            Dialog(line).SaveCommand.Execute(null);
            // modified_by shows which user last rewrote that row.
            Func<int> modifiedBy = () => TestDatabase.Scalar("SELECT modified_by FROM product_product_attribute WHERE sales_line_id = @id", "id", line.SalesLineID);

            // A save by user 2 with no field changed leaves the row as written by user 1.
            Dialog(line, Stored(line), new AppUser { AppUserID = 2 }).SaveCommand.Execute(null);
            Assert.Equal(1, modifiedBy());

            SalesProductionDialogViewModel dialog = Dialog(line, Stored(line), new AppUser { AppUserID = 3 });
            dialog.Entity.QtyRequested = 9;
            // A changed material makes user 3's save rewrite the row, along with the new quantity.
            dialog.Entity.ProductionProductAttribute.Material1Type = Material(OtherMaterialID);
            dialog.SaveCommand.Execute(null);
            Assert.Equal(3, modifiedBy());
            SalesProduction stored = Stored(line);
            Assert.Equal(9, stored.QtyRequested);
            Assert.Same(Material(OtherMaterialID), _service.GetProductionProductAttributeByProductID(stored, line.Item).Material1Type);

            // Another unchanged save, by user 4, leaves the row as written by user 3.
            Dialog(line, Stored(line), new AppUser { AppUserID = 4 }).SaveCommand.Execute(null);
            Assert.Equal(3, modifiedBy());

            // A colour stored empty (NULL, as a row written outside this module may hold it) is filled in.
            TestDatabase.Scalar("UPDATE product_product_attribute SET material1_color1 = NULL WHERE sales_line_id = @id RETURNING 0", "id", line.SalesLineID);
            dialog = Dialog(line, Stored(line), new AppUser { AppUserID = 5 });
            dialog.Entity.ProductionProductAttribute.Material1Color1 = "red";
            dialog.Entity.ProductionProductAttribute.Material2Type = Material(MaterialID);
            // The colour filled into the NULL field and the added second material make user 5's
            // save rewrite the row.
            dialog.SaveCommand.Execute(null);
            Assert.Equal(5, modifiedBy());
            Assert.Equal("red", _service.GetProductionProductAttributeByProductID(Stored(line), line.Item).Material1Color1);

            // The same second material as another object of that code.
            dialog = Dialog(line, Stored(line), new AppUser { AppUserID = 6 });
            // A new Code object with only the same CodeID counts as no change, so the field is
            // compared by ID rather than by reference and modified_by stays 5.
            dialog.Entity.ProductionProductAttribute.Material2Type = new Code { CodeID = MaterialID };
            dialog.SaveCommand.Execute(null);
            Assert.Equal(5, modifiedBy());
        }

        [Fact]
        public void ASaveThatFailsPartWayStoresNothing()
        {
            SalesLine line = NewLine();
            // The second order has no process or status, so the save throws after the first order
            // has already been handled.
            SalesProduction salesProduction = Request(line, Order(1), new ProductionOrder { Action = ListAction.Insert, ProcessOrder = 2 });

            Assert.Throws<NullReferenceException>(() => _service.SaveSalesProduction(salesProduction, null, null, User));

            // Neither the request nor the product attribute is left behind, so the save's writes
            // roll back together.
            Assert.Empty(_service.GetSalesProductionsBySalesLine(line));
            Assert.Null(_service.GetProductionProductAttributeByProductID(new SalesProduction(), line.Item));
        }

        [Fact]
        public void ACodeNoLongerInItsListReadsBackAsNull()
        {
            SalesLine line = NewLine();
            // This code is created after this instance's lists were loaded, so the next lines read
            // it from a fresh MaterialTypeCodes.
            int gone = NewCode("MaterialType");
            SalesProductionDialogViewModel dialog = Dialog(line);
            dialog.Entity.ProductionProductAttribute.Material1Type = new MaterialTypeCodes(Codes).ListOfCodes.First(c => c.CodeID == gone);
            dialog.Entity.ProductionProductAttribute.Material2Type = Material(MaterialID);
            dialog.SaveCommand.Execute(null);
            // The code is deleted after the save has stored a reference to it.
            Codes.DeleteCode(new Code { CodeID = gone }, User);

            // A new test instance builds fresh lists that lack the deleted code, so Material1
            // resolves to null while Material2 still resolves.
            ProductionProductAttribute attribute = new SalesProductionTests()._service.GetProductionProductAttributeByProductID(Stored(line), line.Item);

            Assert.Null(attribute.Material1Type);
            Assert.Equal(MaterialID, attribute.Material2Type.CodeID);
        }
    }
}
