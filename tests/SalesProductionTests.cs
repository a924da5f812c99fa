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
using BELTATRO.Module.Production.ViewModels;
using Npgsql;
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
        private static readonly ManufacturingProcess Process = NewProcess();

        private readonly MaterialTypeCodes _materialTypes = new MaterialTypeCodes(Codes);
        private readonly EngravingTypeCodes _engravingTypes = new EngravingTypeCodes(Codes);
        private readonly ProductionOrderStatusCodes _statuses = new ProductionOrderStatusCodes(Codes);
        private readonly SalesProductionService _service;
        private readonly ProductionOrderService _orders;

        public SalesProductionTests()
        {
            _service = new SalesProductionService(new SalesProductionDAL(), new ProductionOrderDAL(), new ProductDAL(),
                new SalesOrderService(new SalesOrderDAL(), new ProductType1Codes(Codes), new ProductType2Codes(Codes), new UOMCodes(Codes)),
                new UOMCodes(Codes), new ProductType1Codes(Codes), new ProductType2Codes(Codes), new ProductionStatusCodes(Codes), _materialTypes,
                new BackSheetTypeCodes(Codes), new AdhesiveTypeCodes(Codes), new CoatingTypeCodes(Codes), new IsPartialAdhesiveCodes(Codes),
                new PaperTubeTypeCodes(Codes), new FoilTypeCodes(Codes), new EquipmentTypeCodes(Codes), new RollTypeCodes(Codes), new CuttingTypeCodes(Codes),
                _statuses, _engravingTypes, new PrintingResolutionCodes(Codes), new DotDensityCodes(Codes));
            _orders = new ProductionOrderService(new ProductionOrderDAL(), _statuses);
        }

        private static int NewCode(string codeType)
        {
            return Codes.AddCode(new Code { CodeType = Codes.GetCodeTypeByName(codeType), CodeName = TestDatabase.Unique("c") }, User);
        }

        private static ManufacturingProcess NewProcess()
        {
            var process = new ManufacturingProcess { ManufacturingProcessName = TestDatabase.Unique("mp"), ManufacturingProcessType = new ProcessTypeCodes(Codes).ListOfCodes[0] };
            new ManufacturingProcessService(new ManufacturingProcessDAL(), new ProcessTypeCodes(Codes), new ProcessAttributeCodes(Codes),
                new ExtraAttributeValueTypeCodes(Codes), Codes).AddManufacturingProcess(process, User);
            return process;
        }

        private static object Scalar(string sql, params object[] nameValues)
        {
            using (var connection = new NpgsqlConnection(DataAccess.ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < nameValues.Length; i += 2)
                    command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                return command.ExecuteScalar();
            }
        }

        // No service of the program writes customers, sales orders, products or sales lines. The order and product carry the
        // customer's name; the line returned is the first of the order's lines.
        private static SalesLine NewLine(int lines = 1, DateTime? orderedDate = null)
        {
            string name = TestDatabase.Unique("so");
            int id = (int)Scalar(@"WITH c AS (INSERT INTO customer (customer_name) VALUES (@n) RETURNING customer_id),
                o AS (INSERT INTO sales_order (sales_order_number, customer_id, ordered_date) SELECT @n, customer_id, @d FROM c RETURNING sales_order_id),
                p AS (INSERT INTO product (product_number, product_name, product_type1_id, uom_id)
                    VALUES (@n, @n, (SELECT code_id FROM code WHERE code_name = 'Product'), (SELECT code_id FROM code WHERE code_name = 'EA')) RETURNING product_id)
                INSERT INTO sales_line (sales_order_id, product_id, qty) SELECT o.sales_order_id, p.product_id, 10 FROM o, p, generate_series(1, @lines)
                RETURNING sales_line_id", "n", name, "d", orderedDate ?? DateTime.Now, "lines", lines);
            return new SalesLine
            {
                SalesLineID = id,
                SalesOrder = new SalesOrder { SalesOrderID = (int)Scalar("SELECT sales_order_id FROM sales_line WHERE sales_line_id = @id", "id", id), SalesOrderNumber = name },
                Item = new Product { ProductID = (int)Scalar("SELECT product_id FROM sales_line WHERE sales_line_id = @id", "id", id), ProductName = name }
            };
        }

        private ProductionOrder Order(int step, ListAction action = ListAction.Insert)
        {
            return new ProductionOrder { Action = action, ManufacturingProcess = Process, ProcessOrder = step, IsLastProcess = step == 2, Qty = 5,
                ProductionOrderStatus = _statuses.ListOfCodes.First(c => c.CodeName == "New") };
        }

        private static SalesProduction Request(SalesLine line, params ProductionOrder[] orders)
        {
            return new SalesProduction { Action = ListAction.Insert, SalesOrder = line.SalesOrder, SalesLine = line, Product = line.Item, QtyRequested = 5,
                ProductionProductAttribute = new ProductionProductAttribute { Action = ListAction.Insert },
                ProductionProcessAttribute = new ProductionProcessAttribute { Action = ListAction.Insert },
                ProductionOrderList = new ObservableCollection<ProductionOrder>(orders) };
        }

        private Code Material(int id) => _materialTypes.ListOfCodes.First(c => c.CodeID == id);

        /// <summary>Opens the dialog as SalesProductionList does (Edit with a request read by sales line).</summary>
        private SalesProductionDialogViewModel Dialog(SalesLine line, SalesProduction salesProduction = null, AppUser user = null)
        {
            var dialog = new SalesProductionDialogViewModel(_service, _orders, user ?? User, _materialTypes, new BackSheetTypeCodes(Codes), new AdhesiveTypeCodes(Codes),
                new CoatingTypeCodes(Codes), new PaperTubeTypeCodes(Codes), _engravingTypes, new PrintingResolutionCodes(Codes), new DotDensityCodes(Codes),
                new VendorService(new VendorDAL()));
            var parameters = new DialogParameters { { "mode", salesProduction == null ? Mode.Create : Mode.Edit }, { "Source", "SalesProduction" }, { "SalesLine", line } };
            if (salesProduction != null)
                parameters.Add("SalesProduction", salesProduction);
            dialog.OnDialogOpened(parameters);
            return dialog;
        }

        private SalesProduction Stored(SalesLine line)
        {
            SalesProduction salesProduction = Assert.Single(_service.GetSalesProductionsBySalesLine(line));
            salesProduction.Product = line.Item;
            return salesProduction;
        }

        [Fact]
        public void SalesLinesArePagedWithTheirOrderCustomerAndItemAndTheCounts()
        {
            SalesLine line = NewLine(3, new DateTime(2999, 12, 31));
            uint total = 0, filtered = 0;
            long before = (long)Scalar("SELECT count(*) FROM sales_line");

            var first = _service.GetSalesLineListByPage(1, 2, ref total, ref filtered);
            var second = _service.GetSalesLineListByPage(2, 2, ref total, ref filtered);

            Assert.Equal(2, first.Count);
            Assert.All(first.Concat(second.Take(1)), l => Assert.Equal(line.SalesOrder.SalesOrderNumber, l.SalesOrder.SalesOrderNumber));
            Assert.DoesNotContain(second[0].SalesLineID, first.Select(l => l.SalesLineID));
            Assert.Equal(line.SalesOrder.SalesOrderNumber, first[0].SalesOrder.Customer.CustomerName);
            Assert.Equal(line.Item.ProductName, first[0].Item.ProductName);
            Assert.Equal("EA", first[0].Item.UOM.CodeName);
            Assert.InRange(total, (uint)before, (uint)(long)Scalar("SELECT count(*) FROM sales_line"));
            Assert.Equal(total, filtered);
        }

        [Fact]
        public void ALinesRequestsComeWithTheirStatusAndTheirOrders()
        {
            SalesLine line = NewLine();
            _service.SaveSalesProduction(Request(line, Order(2), Order(1)), null, null, User);

            SalesProduction stored = Stored(line);
            var orders = _orders.GetProductionOrdersBySalesProduction(stored);

            Assert.Equal(5, stored.QtyRequested);
            Assert.Equal("New", stored.ProductionStatus.CodeName);
            Assert.Equal(new[] { 1, 2 }, orders.Select(o => o.ProcessOrder));
            Assert.Equal(Process.ManufacturingProcessName, orders[0].ManufacturingProcess.ManufacturingProcessName);
            Assert.Same(_statuses.ListOfCodes.First(c => c.CodeName == "New"), orders[1].ProductionOrderStatus);
        }

        [Fact]
        public void TheDialogCreatesARequestWithItsAttributesForALine()
        {
            SalesLine line = NewLine();
            // No service of the program writes vendors.
            int vendorID = (int)Scalar("INSERT INTO vendor (vendor_name) VALUES (@n) RETURNING vendor_id", "n", TestDatabase.Unique("v"));
            SalesProductionDialogViewModel dialog = Dialog(line);
            IDialogResult result = null;
            dialog.RequestClose += r => result = r;
            dialog.Entity.QtyRequested = 7;
            dialog.Entity.ProductionProductAttribute.Material1Type = Material(MaterialID);
            dialog.Material2Vendor = dialog.Vendors.Single(v => v.VendorID == vendorID);
            dialog.Entity.ProductionProcessAttribute.EngravingType = _engravingTypes.ListOfCodes.First(c => c.CodeID == EngravingID);

            dialog.SaveCommand.Execute(null);

            SalesProduction stored = Stored(line);
            Assert.Equal(ButtonResult.OK, result.Result);
            Assert.Equal(stored.SalesProductionID, result.Parameters.GetValue<SalesProduction>("SalesProduction").SalesProductionID);
            Assert.Equal(7, stored.QtyRequested);
            Assert.Same(Material(MaterialID), _service.GetProductionProductAttributeByProductID(stored, line.Item).Material1Type);
            Assert.Equal(vendorID, _service.GetProductionProductAttributeByProductID(stored, line.Item).Material2Vendor.VendorID);
            Assert.Equal(EngravingID, _service.GetProductionProcessAttributeByProductID(stored, line.Item).EngravingType.CodeID);
            // The product's own copy, which the next new request of the product starts from.
            Assert.Same(Material(MaterialID), Dialog(line).Entity.ProductionProductAttribute.Material1Type);
        }

        [Fact]
        public void ARequestReadByItsLineIsEditedAndSavedInPlace()
        {
            SalesLine line = NewLine();
            Dialog(line).SaveCommand.Execute(null);
            SalesProductionDialogViewModel dialog = Dialog(line, Stored(line));
            dialog.Entity.QtyRequested = 9;
            dialog.Entity.ProductionProductAttribute.Material1Type = Material(OtherMaterialID);

            dialog.SaveCommand.Execute(null);

            SalesProduction stored = Stored(line);
            Assert.Equal(9, stored.QtyRequested);
            Assert.Same(Material(OtherMaterialID), _service.GetProductionProductAttributeByProductID(stored, line.Item).Material1Type);
        }

        [Fact]
        public void TheDetailsPaneShowsARequestsOrdersAsSavedByTheirMarks()
        {
            SalesLine line = NewLine();
            _service.SaveSalesProduction(Request(line, Order(1), Order(2), Order(3)), null, null, User);
            SalesProductionDialogViewModel dialog = Dialog(line, Stored(line));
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
        public void TheProductLevelAttributeIsRewrittenOnlyWhenAFieldDiffers()
        {
            SalesLine line = NewLine();
            Dialog(line).SaveCommand.Execute(null);
            Func<object> modifiedBy = () => Scalar("SELECT modified_by FROM product_product_attribute WHERE sales_line_id = @id", "id", line.SalesLineID);

            Dialog(line, Stored(line), new AppUser { AppUserID = 2 }).SaveCommand.Execute(null);
            Assert.Equal(1, modifiedBy());

            SalesProductionDialogViewModel dialog = Dialog(line, Stored(line), new AppUser { AppUserID = 3 });
            dialog.Entity.ProductionProductAttribute.Material2Type = Material(MaterialID);
            dialog.SaveCommand.Execute(null);
            Assert.Equal(3, modifiedBy());

            Dialog(line, Stored(line), new AppUser { AppUserID = 4 }).SaveCommand.Execute(null);
            Assert.Equal(3, modifiedBy());
        }

        [Fact]
        public void ASaveThatFailsPartWayStoresNothing()
        {
            SalesLine line = NewLine();
            SalesProduction salesProduction = Request(line, Order(1), new ProductionOrder { Action = ListAction.Insert, ProcessOrder = 2 });

            Assert.Throws<NullReferenceException>(() => _service.SaveSalesProduction(salesProduction, null, null, User));

            Assert.Empty(_service.GetSalesProductionsBySalesLine(line));
            Assert.Null(_service.GetProductionProductAttributeByProductID(new SalesProduction(), line.Item));
        }

        [Fact]
        public void ACodeNoLongerInItsListReadsBackAsNull()
        {
            SalesLine line = NewLine();
            int gone = NewCode("MaterialType");
            SalesProductionDialogViewModel dialog = Dialog(line);
            dialog.Entity.ProductionProductAttribute.Material1Type = new MaterialTypeCodes(Codes).ListOfCodes.First(c => c.CodeID == gone);
            dialog.Entity.ProductionProductAttribute.Material2Type = Material(MaterialID);
            dialog.SaveCommand.Execute(null);
            Codes.DeleteCode(new Code { CodeID = gone }, User);

            ProductionProductAttribute attribute = new SalesProductionTests()._service.GetProductionProductAttributeByProductID(Stored(line), line.Item);

            Assert.Null(attribute.Material1Type);
            Assert.Equal(MaterialID, attribute.Material2Type.CodeID);
        }
    }
}
