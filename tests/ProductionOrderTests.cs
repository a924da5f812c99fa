/*
 * Integration tests for the production-order service, the per-product quality check lists and the
 * file attachments used by the production-order screens, all run against the test database.
 * NewOrder saves orders through ProductionOrderService.SaveProductionOrder, and NewRouting stores
 * a product's steps, so that the inspection queries have routings and check lists to join. The
 * asserts on list contents use Contains, DoesNotContain and Single on the test's own ids, and the
 * count checks use lower bounds, because other tests' orders share the same tables. The last test
 * points FileService at a temporary folder, inserts attachment rows with raw SQL and writes the
 * matching file on disk.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Services;
using BELTATRO.DAL;
using BELTATRO.Module.Production.Services;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>
    /// The service and file paths of the production-order screens and dialogs. The view models' own parts (dialogs, the
    /// delete checks' messages, images as BitmapImage) need WPF.
    /// </summary>
    public class ProductionOrderTests
    {
        private static readonly CodeService Codes = TestDatabase.CodeService;
        private readonly AppUser _user = new AppUser { AppUserID = 1 };
        /// <summary>
        /// Status and check-type codes are looked up by name. The asserts compare codes returned by
        /// the service with these instances using Assert.Same.
        /// </summary>
        private readonly ProductionOrderStatusCodes _statuses = new ProductionOrderStatusCodes(Codes);
        private readonly QualityCheckTypeCodes _checkTypes = new QualityCheckTypeCodes(Codes);
        private readonly ProductionOrderService _service;

        public ProductionOrderTests()
        {
            // xUnit creates a new instance for each test, so each test gets its own service on a
            // new DAL.
            _service = new ProductionOrderService(new ProductionOrderDAL(), _statuses);
        }

        /// <summary>
        /// Each access builds a new service; it holds no state that a test relies on between calls.
        /// </summary>
        private ProductQualityCheckListService ProductCheckLists => new ProductQualityCheckListService(new ProductQualityCheckListDAL(), _checkTypes);

        private static Product NewProduct() => TestDatabase.NewProduct(TestDatabase.Unique("P"));

        /// <summary>The product's routing: one step per process, each with the check list.</summary>
        private void NewRouting(Product product, QualityCheckList list, params ManufacturingProcess[] processes)
        {
            // ProcessOrder is 1-based and follows the order of the arguments, so the first process
            // passed becomes step 1.
            var steps = new ObservableCollection<ProductManufacturingProcess>(processes.Select((p, i) =>
                new ProductManufacturingProcess { Action = ListAction.Insert, ManufacturingProcess = p, ProcessOrder = i + 1, QualityCheckList = list }));
            TestDatabase.ProductManufacturingProcessService.UpdateProductManufacturingProcesses(product, steps, _user);
        }

        private Code Status(string name) => _statuses.ListOfCodes.First(c => c.CodeName == name);

        /// <summary>
        /// An order defaults to quantity 10, process order 1, not last, and no sales production.
        /// The save fills in its id and clears its Insert mark.
        /// </summary>
        private ProductionOrder NewOrder(Product product, ManufacturingProcess process, string status, bool isLast = false, int? salesProductionID = null, int processOrder = 1)
        {
            var order = new ProductionOrder
            {
                Action = ListAction.Insert,
                ManufacturingProcess = process,
                ProcessOrder = processOrder,
                IsLastProcess = isLast,
                ProductionOrderStatus = Status(status),
                Qty = 10
            };
            _service.SaveProductionOrder(order, salesProductionID, product.ProductID, _user);
            return order;
        }

        /// <summary>
        /// A page size of one million is used to read every order in one page; the two counts are
        /// discarded.
        /// </summary>
        private ObservableCollection<ProductionOrder> AllOrders(bool chkDelete)
        {
            uint total, filtered;
            return _service.GetProductionOrdersByFilter(1, 1000000, chkDelete, out total, out filtered);
        }

        [Fact]
        public void AnOrderForAProductIsInsertedReadBackAndUpdated()
        {
            Product product = NewProduct();
            ManufacturingProcess process = TestDatabase.NewProcess(false);
            ProductionOrder order = NewOrder(product, process, "New");
            Assert.True(order.ProductionOrderID > 0);
            // The mark is cleared after a successful insert.
            Assert.Equal(ListAction.None, order.Action);

            Product readProduct;
            ProductionOrder read = _service.GetProductionOrderByID(order.ProductionOrderID, out readProduct);
            Assert.Equal(product.ProductNumber, readProduct.ProductNumber);
            Assert.Equal(process.ManufacturingProcessName, read.ManufacturingProcess.ManufacturingProcessName);
            // The status read back is the same Code instance as the one in the shared list, not a
            // copy.
            Assert.Same(Status("New"), read.ProductionOrderStatus);
            Assert.Equal(10, read.Qty);

            read.Qty = 7;
            read.ProductionOrderStatus = Status("Completed");
            read.IsQualityCheckPassed = true;
            // Saving the read-back order updates the same row: the id stays the same when the
            // order is loaded again.
            _service.SaveProductionOrder(read, null, product.ProductID, _user);
            ProductionOrder again = _service.GetProductionOrderByID(order.ProductionOrderID, out readProduct);
            Assert.Equal(order.ProductionOrderID, again.ProductionOrderID);
            Assert.Equal(7, again.Qty);
            Assert.Same(Status("Completed"), again.ProductionOrderStatus);
            Assert.True(again.IsQualityCheckPassed);
        }

        [Fact]
        public void ARequestsOrdersComeByProcessOrderWithoutDeletedOnes()
        {
            Product product = NewProduct();
            ManufacturingProcess process = TestDatabase.NewProcess(false);
            // A random positive request id keeps other tests' orders out of this request's result.
            int request = Math.Abs(Guid.NewGuid().GetHashCode());
            // Process order 2 is inserted before process order 1, so the result order below comes
            // from ProcessOrder and not from insertion order. The third order is deleted at once.
            ProductionOrder second = NewOrder(product, process, "Created", true, request, 2);
            ProductionOrder first = NewOrder(product, process, "New", false, request, 1);
            _service.DeleteProductionOrder(NewOrder(product, process, "New", false, request, 3), _user);

            var orders = _service.GetProductionOrdersBySalesProduction(new SalesProduction { SalesProductionID = request });

            // Only the two orders that were not deleted come back, in ascending process order.
            Assert.Equal(new[] { first.ProductionOrderID, second.ProductionOrderID }, orders.Select(o => o.ProductionOrderID));
            Assert.Same(Status("New"), orders[0].ProductionOrderStatus);
            Assert.Equal(process.ManufacturingProcessName, orders[1].ManufacturingProcess.ManufacturingProcessName);
        }

        [Fact]
        public void PagesCountAllOrdersAndShowDeletedOnesOnlyWhenAsked()
        {
            Product product = NewProduct();
            ManufacturingProcess process = TestDatabase.NewProcess(false);
            ProductionOrder kept = NewOrder(product, process, "New");
            ProductionOrder deleted = NewOrder(product, process, "New");
            _service.DeleteProductionOrder(deleted, _user);

            uint total, withoutDeleted, withDeleted;
            // A page of size 1 returns one order, while the filtered count covers all matching
            // orders.
            var page = _service.GetProductionOrdersByFilter(1, 1, false, out total, out withoutDeleted);
            Assert.Single(page);
            _service.GetProductionOrdersByFilter(1, 1, true, out total, out withDeleted);
            // Including deleted orders raises the count by at least the one deleted here. The
            // bounds are lower bounds because the table is shared with other tests.
            Assert.True(withDeleted >= withoutDeleted + 1);
            Assert.True(total >= withDeleted);

            Assert.Contains(AllOrders(false), o => o.ProductionOrderID == kept.ProductionOrderID);
            Assert.DoesNotContain(AllOrders(false), o => o.ProductionOrderID == deleted.ProductionOrderID);
            Assert.Contains(AllOrders(true), o => o.ProductionOrderID == deleted.ProductionOrderID);
        }

        [Fact]
        public void TheInProductionInspectionListsOrdersInProductionOfACheckedStepWithTheStepsList()
        {
            // Only the first process is created with the flag that the inspection query filters
            // on.
            Product product = NewProduct();
            ManufacturingProcess checkedProcess = TestDatabase.NewProcess(true);
            ManufacturingProcess uncheckedProcess = TestDatabase.NewProcess(false);
            QualityCheckList list = TestDatabase.NewCheckList();
            // Both processes are in this product's routing, and each step uses the check list.
            NewRouting(product, list, checkedProcess, uncheckedProcess);
            // Each order differs from the one expected to be listed in a single respect: status
            // New, a process without the flag, or a product with no routing.
            ProductionOrder waiting = NewOrder(product, checkedProcess, "InProduction");
            ProductionOrder notStarted = NewOrder(product, checkedProcess, "New");
            ProductionOrder notChecked = NewOrder(product, uncheckedProcess, "InProduction");
            ProductionOrder noStep = NewOrder(NewProduct(), checkedProcess, "InProduction");

            uint total, filtered;
            var orders = _service.GetProductionOrdersForInProductionQIByFilter(1, 1000000, out total, out filtered);

            // The listed order carries the check list of its routing step.
            Assert.Equal(list.QualityCheckListID, orders.Single(o => o.ProductionOrderID == waiting.ProductionOrderID).QualityCheckList.QualityCheckListID);
            Assert.DoesNotContain(orders, o => new[] { notStarted, notChecked, noStep }.Any(x => x.ProductionOrderID == o.ProductionOrderID));
            Assert.True(filtered >= 1);
        }

        [Fact]
        public void TheProductionInspectionListsCompletedLastOrdersNotYetJudgedWithTheProductsList()
        {
            Product product = NewProduct();
            ManufacturingProcess process = TestDatabase.NewProcess(false);
            QualityCheckList list = TestDatabase.NewCheckList();
            // This product gets a ProductionQI check list. The product of noList below has none.
            ProductCheckLists.SaveProductionQualityCheckList(new ProductQualityCheckList
            {
                Product = product, QualityCheckType = _checkTypes.ListOfCodes.First(c => c.CodeName == "ProductionQI"), QualityCheckList = list
            }, _user);
            // Only this order meets every condition: status Completed, last step, not yet judged,
            // and a product with a list.
            ProductionOrder waiting = NewOrder(product, process, "Completed", true);
            ProductionOrder judged = NewOrder(product, process, "Completed", true);
            // Setting IsQualityCheckPassed to false counts as a judgment, so this order is left
            // out.
            judged.IsQualityCheckPassed = false;
            _service.SaveProductionOrder(judged, null, product.ProductID, _user);
            ProductionOrder notLast = NewOrder(product, process, "Completed");
            ProductionOrder notCompleted = NewOrder(product, process, "InProduction", true);
            ProductionOrder noList = NewOrder(NewProduct(), process, "Completed", true);

            uint total, filtered;
            var orders = _service.GetProductionOrdersForProductionQIByFilter(1, 1000000, out total, out filtered);

            Assert.Equal(list.QualityCheckListName, orders.Single(o => o.ProductionOrderID == waiting.ProductionOrderID).QualityCheckList.QualityCheckListName);
            Assert.DoesNotContain(orders, o => new[] { judged, notLast, notCompleted, noList }.Any(x => x.ProductionOrderID == o.ProductionOrderID));
        }

        [Fact]
        public void AProductsCheckListIsInsertedThenUpdatedPerCheckType()
        {
            Product product = NewProduct();
            QualityCheckList first = TestDatabase.NewCheckList(), second = TestDatabase.NewCheckList();
            // No check list is stored for the product yet, so the lookup returns null.
            Assert.Null(ProductCheckLists.GetProductQualityCheckListByProduct(product, "ProductionQI"));

            var slot = new ProductQualityCheckList
            {
                Action = ListAction.Insert, Product = product, QualityCheckType = _checkTypes.ListOfCodes.First(c => c.CodeName == "ProductionQI"), QualityCheckList = first
            };
            ProductCheckLists.SaveProductionQualityCheckList(slot, _user);
            // After the insert the mark is cleared, so the next save of the same object updates
            // it.
            Assert.Equal(ListAction.None, slot.Action);
            slot.QualityCheckList = second;
            // This second save changes the list in the same slot, so the product keeps one
            // ProductionQI row, which now points to the second list.
            ProductCheckLists.SaveProductionQualityCheckList(slot, _user);

            ProductQualityCheckList read = ProductCheckLists.GetProductQualityCheckListByProduct(product, "ProductionQI");
            Assert.Equal(second.QualityCheckListID, read.QualityCheckList.QualityCheckListID);
            Assert.Same(_checkTypes.ListOfCodes.First(c => c.CodeName == "ProductionQI"), read.QualityCheckType);
            // Lists are kept per check type, so the other type still has none.
            Assert.Null(ProductCheckLists.GetProductQualityCheckListByProduct(product, "ReceivingQI"));
        }

        [Fact]
        public void AnOrdersPhotosOfATypeAreListedReadAndDeleted()
        {
            // FilesFolder is static, so this sets it for every FileService. A new temporary folder
            // keeps this test's files apart.
            FileService.FilesFolder = Directory.CreateTempSubdirectory().FullName;
            var service = new FileService(new FileAttachDAL());
            Code joint = Codes.GetCodes("FileAttachType", null).First(c => c.CodeName == "Joint");
            Code packing = Codes.GetCodes("FileAttachType", null).First(c => c.CodeName == "Packing");
            int order = Math.Abs(Guid.NewGuid().GetHashCode());
            // Inserts an attachment row and returns the new file_attach_id through RETURNING.
            const string insert = @"INSERT INTO file_attach (owner_id, owner_type, file_attach_type_id, file_name, extension)
                VALUES (@o, 'ProductionOrder', @t, 'seam', '.png') RETURNING file_attach_id";
            // Scalar takes its parameters as name/value pairs after the SQL.
            int id = TestDatabase.Scalar(insert, "o", order, "t", joint.CodeID);
            TestDatabase.Scalar(insert, "o", order, "t", packing.CodeID);
            // The stored file's name is "{id}_{file_name}{extension}", the same pattern the read
            // at the GetFileByStream call rebuilds from FileAttach.
            string path = FileService.FilesFolder + "/" + id + "_seam.png";
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });

            // Listing by owner and attachment type returns only the Joint row.
            FileAttach file = service.GetFileAttachList(order, "ProductionOrder", joint).Single();
            using (var stream = new MemoryStream())
            {
                service.GetFileByStream(file.FilePath + "/" + file.FileAttachID + "_" + file.FileName + file.Extension).CopyTo(stream);
                Assert.Equal(new byte[] { 1, 2, 3 }, stream.ToArray());
            }

            service.DeleteFileAttach(file);
            Assert.Empty(service.GetFileAttachList(order, "ProductionOrder", joint));
            // Deleting the attachment removes both its row and its file on disk, while the Packing
            // row of the same order is left in place.
            Assert.False(File.Exists(path));
            Assert.Single(service.GetFileAttachList(order, "ProductionOrder", packing));
        }
    }
}
