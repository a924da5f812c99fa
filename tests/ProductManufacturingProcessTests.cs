/*
 * Integration tests that save a product's routing through ProductManufacturingProcessService and
 * check the stored rows by reading them back through ProductManufacturingProcessDAL. Each test
 * creates its own product, processes and materials with unique names, so tests sharing the
 * database do not see each other's rows. Steps are built as ListAction-marked objects and passed
 * to the service, which turns each mark into inserts, updates or deletes and then clears or drops
 * the marks. The tests cover the routing dialog's save, repeated saves, deletions, the ticking
 * screen's save and the paged product search.
 */
using System.Collections.ObjectModel;
using System.Data;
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
    /// A product's routing as its dialog saves it. The service's loader (like the view model) builds
    /// CollectionViews, which need WPF, so what was stored is read back through the DAL's DataSet, the
    /// tables that loader reads.
    /// </summary>
    public class ProductManufacturingProcessTests
    {
        /// <summary>
        /// One CodeService is shared by every test. The code lists built from it below are looked
        /// up by code name, so those names must exist in the test database.
        /// </summary>
        private static readonly CodeService Codes = TestDatabase.CodeService;
        private readonly ProductManufacturingProcessService _service = TestDatabase.ProductManufacturingProcessService;
        /// <summary>
        /// A user with only an id, passed to every save.
        /// </summary>
        private readonly AppUser _user = new AppUser { AppUserID = 1 };

        /// <summary>A new step (as NewCommand adds it) on a new process, with one attribute and one consumption row, all marked
        /// as initialized the way the dialog's SetInitialization marks them.</summary>
        private ProductManufacturingProcess NewStep(int order, bool last)
        {
            // The step, its process and its material are new rows, so each starts with Insert and
            // its id is filled in by the save.
            var step = new ProductManufacturingProcess { Action = ListAction.Insert, ManufacturingProcess = TestDatabase.NewProcess(false), ProcessOrder = order, IsLastProcess = last };
            step.ProcessAttributeList.Add(new ProductManufacturingProcessAttribute
            {
                Action = ListAction.Insert,
                SubCodeType = Codes.GetSubCodeTypes(Codes.GetCodeTypeByName("ProcessAttribute").CodeTypeID).First(t => t.CodeTypeName == "Color"),
                ProcessAttributeValue = new ProcessAttributeCodes(Codes).ListOfCodes.First(c => c.CodeName == "White")
            });
            step.ProductionBOMList.Add(new ProductionBOMConsumption
            {
                Action = ListAction.Insert,
                BOMType = new ProductionBOMTypeCodes(Codes).ListOfCodes.First(c => c.CodeName == "Inputs"),
                Product = TestDatabase.NewProduct(TestDatabase.Unique("m")),
                Qty = 1.5
            });
            // The chained assignment sets the flag on the step and on both of its child rows in
            // one statement.
            step.IsInitialized = step.ProcessAttributeList[0].IsInitialized = step.ProductionBOMList[0].IsInitialized = true;
            return step;
        }

        /// <summary>
        /// The DataSet's tables are reached by index below, and the columns each assertion reads
        /// show what each table holds: 0 the steps, 1 their processes, 3 attributes, 4 consumption
        /// rows, 5 consumed products and 6 check lists.
        /// </summary>
        private static DataSet Stored(Product product) => new ProductManufacturingProcessDAL().GetProductManufacturingProcesses(product.ProductID);

        /// <summary>
        /// Single throws if the table has no row or more than one, so every use also asserts an
        /// exact count of 1.
        /// </summary>
        private static DataRow Single(DataSet ds, int table) => ds.Tables[table].Rows.Cast<DataRow>().Single();

        [Fact]
        public void ARoutingIsStoredWithItsStepsAttributesConsumptionAndCheckList()
        {
            var product = TestDatabase.NewProduct(TestDatabase.Unique("p"));
            var checkList = TestDatabase.NewCheckList();
            var step = NewStep(1, true);
            step.UnitProductionQty = 2;
            step.UnitProductionUOM = new UnitPeriodCodes(Codes).ListOfCodes.First(c => c.CodeName == "Hour");
            step.QualityCheckList = checkList;

            // The save writes the step's id back into the object, which the next assertions
            // compare with the stored row.
            _service.UpdateProductManufacturingProcesses(product, new ObservableCollection<ProductManufacturingProcess> { step }, _user);

            var ds = Stored(product);
            var stepRow = Single(ds, 0);
            Assert.Equal(step.ProductManufacturingProcessID, stepRow.Field<int>("product_manufacturing_process_id"));
            Assert.Equal(step.ManufacturingProcess.ManufacturingProcessID, Single(ds, 1).Field<int>("manufacturing_process_id"));
            Assert.True(stepRow.Field<bool>("is_last_process"));
            Assert.Equal(2, stepRow.Field<double>("unit_production_qty"));
            Assert.Equal(step.UnitProductionUOM.CodeID, stepRow.Field<int>("unit_production_uom_id"));
            Assert.Equal(checkList.QualityCheckListName, Single(ds, 6).Field<string>("quality_check_list_name"));
            var attribute = step.ProcessAttributeList[0];
            Assert.Equal(attribute.SubCodeType.CodeTypeID, Single(ds, 3).Field<int>("sub_code_type_id"));
            Assert.Equal(attribute.ProcessAttributeValue.CodeID, Single(ds, 3).Field<int>("process_attribute_value_id"));
            var bom = step.ProductionBOMList[0];
            Assert.Equal(bom.ProductionBOMConsumptionID, Single(ds, 4).Field<int>("production_bom_consumption_id"));
            // The items compare as boxed objects, so each column must also have the expected type:
            // int, int and double.
            Assert.Equal(new object[] { bom.BOMType.CodeID, bom.Product.ProductID, 1.5 }, new[] { "bom_type_id", "product_id", "qty" }.Select(c => Single(ds, 4)[c]));
            Assert.Equal(bom.Product.ProductNumber, Single(ds, 5).Field<string>("product_number"));
        }

        [Fact]
        public void ASecondSaveUpdatesTheStoredRowsInsteadOfInsertingThemAgain()
        {
            var product = TestDatabase.NewProduct(TestDatabase.Unique("p"));
            var step = NewStep(1, true);
            var list = new ObservableCollection<ProductManufacturingProcess> { step };
            // The first save inserts the rows and sets their ids. The two later saves must then
            // update those rows, and the third, with nothing changed, must not insert them again.
            _service.UpdateProductManufacturingProcesses(product, list, _user);
            int stepID = step.ProductManufacturingProcessID;

            step.SpecialNotes = "glue";
            step.ProcessAttributeList[0].ProcessAttributeTextValue = "matt";
            step.ProductionBOMList[0].Qty = 4;
            _service.UpdateProductManufacturingProcesses(product, list, _user);
            _service.UpdateProductManufacturingProcesses(product, list, _user);

            var ds = Stored(product);
            // Single finds exactly one row per table, so neither later save added a duplicate.
            Assert.Equal(stepID, Single(ds, 0).Field<int>("product_manufacturing_process_id"));
            Assert.Equal("glue", Single(ds, 0).Field<string>("special_notes"));
            Assert.Equal("matt", Single(ds, 3).Field<string>("process_attribute_text_value"));
            Assert.Equal(4, Single(ds, 4).Field<double>("qty"));
        }

        [Fact]
        public void RemovedStepsAndRowsAreDeletedAndLeaveTheLists()
        {
            var product = TestDatabase.NewProduct(TestDatabase.Unique("p"));
            var removed = NewStep(1, false);
            var kept = NewStep(2, true);
            var list = new ObservableCollection<ProductManufacturingProcess> { removed, kept };
            // Both steps are stored first, so that the delete marks below refer to existing rows.
            _service.UpdateProductManufacturingProcesses(product, list, _user);

            // As DeleteCommand, DeleteProcessAttributeCommand and DeleteProductionBOMCommand mark them.
            removed.Action = ListAction.Delete;
            // The kept step stays unchanged, but its attribute and its consumption row are each
            // marked Delete.
            kept.ProcessAttributeList[0].Action = ListAction.Delete;
            kept.ProductionBOMList[0].Action = ListAction.Delete;
            _service.UpdateProductManufacturingProcesses(product, list, _user);

            var ds = Stored(product);
            // The removed step's row is gone, and only the kept step remains.
            Assert.Equal(kept.ProductManufacturingProcessID, Single(ds, 0).Field<int>("product_manufacturing_process_id"));
            Assert.Empty(ds.Tables[3].Rows);
            Assert.Empty(ds.Tables[4].Rows);
            // After the save, deleted items are removed from the in-memory collections as well as
            // from the database.
            Assert.Equal(new[] { kept }, list);
            Assert.Empty(kept.ProcessAttributeList);
            Assert.Empty(kept.ProductionBOMList);
        }

        [Fact]
        public void StepsLoadedForTickingKeepTheirProcessAndCheckListAndASavedRowIsNotWrittenAgain()
        {
            var product = TestDatabase.NewProduct(TestDatabase.Unique("p"));
            var step = NewStep(1, true);
            step.QualityCheckList = TestDatabase.NewCheckList();
            _service.UpdateProductManufacturingProcesses(product, new ObservableCollection<ProductManufacturingProcess> { step }, _user);
            // The plain loader returns the single stored step with its process.
            Assert.Equal(step.ManufacturingProcess.ManufacturingProcessID,
                Assert.Single(_service.GetProductManufacturingProcessByProductID(product.ProductID)).ManufacturingProcess.ManufacturingProcessID);

            // Loads the steps as the ticking screen shows them. The new step added below must be
            // selected to be written.
            var steps = _service.GetYKProductManufacturingProcesses(product);
            var stored = Assert.Single(steps);
            var added = new ProductManufacturingProcess { Action = ListAction.Insert, IsSelected = true, ManufacturingProcess = TestDatabase.NewProcess(false), ProcessOrder = 2 };
            steps.Add(added);
            stored.IsSelected = true;
            stored.SpecialNotes = "glue";
            stored.Action = ListAction.Update;
            // The stored step is selected and marked Update, and the added one is selected and
            // marked Insert.
            _service.UpdateYKProductManufacturingProcesses(product, steps, _user);

            var row = Stored(product).Tables[0].Rows[0];
            Assert.Equal("glue", row.Field<string>("special_notes"));
            // The update keeps the check list the routing saved, even though the ticking screen
            // never set it on this step object.
            Assert.Equal(step.QualityCheckList.QualityCheckListID, row.Field<int?>("quality_check_list_id"));
            // After the insert, the added step's mark is cleared.
            Assert.Equal(ListAction.None, added.Action);
            // Marked Delete, then ticked again: kept.
            stored.Action = ListAction.Delete;
            _service.UpdateYKProductManufacturingProcesses(product, steps, _user);
            // The save returns the step to None instead of deleting it.
            Assert.Equal(ListAction.None, stored.Action);
        }

        [Fact]
        public void ProductSearchPagesTheMatchesAndCountsThem()
        {
            // A product service built directly on its DAL and code lists, with no dependence on
            // the routing service.
            var service = new ProductService(new ProductDAL(), new ProductType1Codes(Codes), new ProductType2Codes(Codes), new UOMCodes(Codes));
            string prefix = TestDatabase.Unique("ps");
            TestDatabase.NewProduct(prefix + "a");
            TestDatabase.NewProduct(prefix + "b", "RawMaterials");
            TestDatabase.NewProduct(prefix + "c");
            // The search reports its counts through these ref parameters.
            uint total = 0, filtered = 0;

            // The three matches sort as a, b, c, so page 2 with two rows per page holds only the
            // third match.
            var page = service.GetEntitiesBySearchText(2, 2, prefix, null, ref total, ref filtered);

            Assert.Equal(new[] { prefix + "c" }, page.Select(p => p.ProductNumber));
            // The filtered count covers every match, not just the rows on the page, and the total
            // covers all products, so it is at least as large.
            Assert.Equal(3u, filtered);
            Assert.True(total >= filtered);

            // The second search adds a product-type filter, which only the "b" product meets.
            var raw = service.GetEntitiesBySearchText(1, 10, prefix, "RawMaterials", ref total, ref filtered);

            Assert.Equal("RawMaterials", raw.Single().ProductType2.CodeName);
            Assert.Equal(1u, filtered);
        }
    }
}
