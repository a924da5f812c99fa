/*
 * Integration tests for ProductionQualityCheckResultService, which saves and reads an order's
 * inspections and non-conformities as a header with detail lines. The constructor builds the
 * shared data: a value type with a passing value OK and a failing value NG, two check points, a
 * check list that holds them, and a bare production_order row inserted directly. Line and
 * NewInspection build detail lines and headers with Insert marks, and Save passes them to the
 * service. The tests then read them back through the service's loaders and the daily summary
 * queries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Services;
using BELTATRO.DAL;
using BELTATRO.Module.Production.Services;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>Inspections and non-conformities of one production order, on a check list with a SelectOne point (values OK, NG) and an InputNumeric point.</summary>
    public class ProductionQualityTests
    {
        private static readonly AppUser User = new AppUser { AppUserID = 1 };
        private readonly QualityValueTypes _types = new QualityValueTypes(TestDatabase.CodeService);
        private readonly QualityResultTypeCodes _resultTypes = new QualityResultTypeCodes(TestDatabase.CodeService);
        private readonly QualityResultCodes _results = new QualityResultCodes(TestDatabase.CodeService);
        private readonly QualityCheckTypeCodes _checkTypes = new QualityCheckTypeCodes(TestDatabase.CodeService);
        private readonly ProductionQualityCheckResultService _service;
        private readonly QualityCheckList _list;
        private readonly ObservableCollection<QualityValue> _values;
        private readonly ProductionOrder _order;
        private readonly QualityCheckPoint _colour, _width;

        public ProductionQualityTests()
        {
            // The value type gets a unique name, so its values can be told apart from other tests'
            // values of the same names.
            var type = new QualityValueType { QualityValueTypeName = TestDatabase.Unique("T") };
            var valueService = new QualityValueService(new QualityValueDAL(), _types, new CultureCodes(TestDatabase.CodeService));
            valueService.AddQualityValueType(type, User);
            // OK is the only value marked IsPassed, so Line's choice by IsPassed below picks OK
            // for true and NG for false.
            valueService.AddQualityValue(new QualityValue { QualityValueType = type, QualityValueName = "OK", IsPassed = true }, User);
            valueService.AddQualityValue(new QualityValue { QualityValueType = type, QualityValueName = "NG" }, User);
            var pointService = new QualityCheckPointService(new QualityCheckPointDAL(), _resultTypes, _types);
            var list = new QualityCheckList { QualityCheckListName = TestDatabase.Unique("L") };
            // The colour point has a value type and no tolerance. The width point has no value
            // type and accepts numbers from 5 to 20.
            foreach (var p in new[] { new QualityCheckPoint { QualityCheckPointName = TestDatabase.Unique("colour"), QualityResultType = Code(_resultTypes, "SelectOne"), QualityValueType = type },
                new QualityCheckPoint { QualityCheckPointName = TestDatabase.Unique("width"), QualityResultType = Code(_resultTypes, "InputNumeric"), ToleranceMin = 5, ToleranceMax = 20 } })
            {
                // Each point is stored first, and its new id is set on it before it is added to
                // the list.
                p.QualityCheckPointID = pointService.InsertQualityCheckPoint(p, User);
                p.Action = ListAction.Insert;
                list.QualityCheckPoints.Add(p);
            }
            var listService = new QualityCheckListService(new QualityCheckListDAL(), _resultTypes, _types);
            int listID = listService.AddQualityCheckList(list, User);
            // The list is read back, so its points carry the ids and codes that the service reads.
            _list = listService.GetQualityCheckListByID(listID);
            _values = listService.GetQualityValues(listID);
            // Only colour has a value type, so these two Single calls tell the points apart.
            _colour = _list.QualityCheckPoints.Single(p => p.QualityValueType != null);
            _width = _list.QualityCheckPoints.Single(p => p.QualityValueType == null);
            // The order row is inserted with zero ids and quantity 10. Only its id and quantity
            // are used by these tests.
            _order = new ProductionOrder { Qty = 10, ProductionOrderID = TestDatabase.Scalar(@"INSERT INTO production_order (sales_production_id, product_id,
                manufacturing_process_id, production_order_status_id, qty) VALUES (0, 0, 0, 0, 10) RETURNING production_order_id") };
            // The inventory and routing services are injected but never called by this service.
            _service = new ProductionQualityCheckResultService(new ProductionQualityCheckResultDAL(), new InventoryService(), null, _checkTypes, _resultTypes, _types, _results);
        }

        /// <summary>
        /// Single requires exactly one code with the name in the given list.
        /// </summary>
        private static Code Code(Codes codes, string name) => codes.ListOfCodes.Single(c => c.CodeName == name);

        /// <summary>A line as the dialogs build it: the point's own values offered, a value chosen (SelectOne) or measured (InputNumeric),
        /// and its result following from them.</summary>
        private ProductionQualityCheckResultDetails Line(QualityCheckPoint point, double qty, bool passed) => new ProductionQualityCheckResultDetails
        {
            Action = ListAction.Insert,
            _qualityResultCodes = _results,
            QualityCheckPoint = point,
            Qty = qty,
            QualityValues = new ObservableCollection<QualityValue>(_values.Where(v => v.QualityValueType.QualityValueTypeID == point.QualityValueType?.QualityValueTypeID)),
            QualityValue = point.QualityValueType == null ? null : _values.Single(v => v.IsPassed == passed),
            Value = point.QualityValueType == null ? (passed ? 10 : 99) : (double?)null
        };

        /// <summary>A new inspection as ProductionQualityCheckResultDialog's New makes it: one line per check point.</summary>
        private ProductionQualityCheckResult NewInspection(DateTime date, double qty)
        {
            // A new inspection starts with every sample counted as passed.
            var inspection = new ProductionQualityCheckResult { Action = ListAction.Insert, ProductionOrder = _order, QualityCheckType = Code(_checkTypes, "ProductionQI"),
                QualityCheckList = _list, QualityCheckDate = date, SamplingQty = qty, PassedQty = qty };
            // One passing line per check point, each with the full sampled quantity.
            foreach (var point in _list.QualityCheckPoints)
                inspection.ProductionQualityCheckResultDetailsList.Add(Line(point, qty, true));
            return inspection;
        }

        private void Save(ProductionQualityCheckResult inspection)
        {
            // The error text is discarded. The tests check the stored rows and the marks instead.
            string err = "";
            _service.SaveProductionQualityCheckResult(inspection, User, ref err);
        }

        [Fact]
        public void ANewInspectionIsSavedWithOneLinePerCheckPointAndItsQuantities()
        {
            var inspection = NewInspection(DateTime.Now, 3);
            inspection.ProductionQualityCheckResultDetailsList.Add(Line(_colour, 2, false));
            // As the dialog computes them: sampling max(3 + 2, 3) = 5, passed min(5 - 2, 3) = 3.
            inspection.SamplingQty = 5;
            inspection.PassedQty = 3;

            // The inspection is saved with three lines: colour OK 3, width 3 and colour NG 2.
            Save(inspection);

            // The new lines take the ids they were stored under, so a later edit of them is written.
            Assert.All(inspection.ProductionQualityCheckResultDetailsList, l => Assert.True(l.ProductionQualityCheckResultDetailsID > 0));
            // The lookup is filtered by check type and by this order, which no other test uses.
            var saved = Assert.Single(_service.GetProductionQualityCheckResultByProductionOrder(_order, "ProductionQI"));
            Assert.Equal((inspection.ProductionQualityCheckResultID, 5d, 3d), (saved.ProductionQualityCheckResultID, saved.SamplingQty, saved.PassedQty));
            Assert.Same(inspection.QualityCheckType, saved.QualityCheckType);
            Assert.Equal(_list.QualityCheckListID, saved.QualityCheckList.QualityCheckListID);
            // The lines are read back with the list's values, so each colour line is offered its
            // value type's values.
            var lines = _service.GetProductionQualityCheckResultDetailsList(saved.ProductionQualityCheckResultID, _values);
            // OK comes from the first colour line and NG from the extra one.
            Assert.Equal(new[] { "NG", "OK" }, lines.Where(l => l.QualityValue != null).Select(l => l.QualityValue.QualityValueName).OrderBy(n => n));
            // Each colour line is offered both values of its type, OK and NG.
            Assert.All(lines.Where(l => l.QualityValue != null), l => Assert.Equal(2, l.QualityValues.Count));
            // The InputNumeric point has no value type: its line keeps the measured value and is offered no values.
            var width = Assert.Single(lines, l => l.QualityCheckPoint.QualityCheckPointID == _width.QualityCheckPointID);
            // 10 is the measured value Line sets for a passing width line.
            Assert.Equal((3d, 10d), (width.Qty, width.Value.Value));
            Assert.Null(width.QualityValue);
            Assert.Empty(width.QualityValues);
            // The stored result is the shared Passed code itself, as 10 lies inside the point's
            // tolerance of 5 to 20.
            Assert.Same(Code(_results, "Passed"), width.Result);
        }

        [Fact]
        public void ExtraLinesAreAddedAndDeletedUnderAnUnchangedHeaderAndTheMarksAreReset()
        {
            var inspection = NewInspection(DateTime.Now, 3);
            inspection.ProductionQualityCheckResultDetailsList.Add(Line(_colour, 2, false));
            // The first save inserts the header and all three lines and clears their marks.
            Save(inspection);
            int id = inspection.ProductionQualityCheckResultID;
            Assert.True(id > 0);
            Assert.Equal(ListAction.None, inspection.Action);
            Assert.All(inspection.ProductionQualityCheckResultDetailsList, l => Assert.Equal(ListAction.None, l.Action));

            // Reloaded as on a second "Show details" of a shown inspection: that is no edit of it.
            inspection.IsInitialized = true;
            // The lines are replaced with a fresh load while IsInitialized is set, and the assert
            // after it checks that this leaves the header's mark at None.
            inspection.ProductionQualityCheckResultDetailsList = _service.GetProductionQualityCheckResultDetailsList(id, _values);
            Assert.Equal(ListAction.None, inspection.Action);
            // The failed extra line is deleted and another one added, the header is left as it is.
            var deleted = inspection.ProductionQualityCheckResultDetailsList.Single(l => l.QualityValue?.IsPassed == false);
            // Only the NG line fails, so Single picks the one extra line.
            deleted.Action = ListAction.Delete;
            var added = Line(_colour, 4, true);
            inspection.ProductionQualityCheckResultDetailsList.Add(added);
            // The header has no mark, so only the line changes are written: one delete and one
            // insert.
            Save(inspection);

            Assert.Equal(id, inspection.ProductionQualityCheckResultID);
            Assert.Equal(ListAction.None, added.Action);
            // A deleted line keeps its mark, so the dialog drops it from the list.
            Assert.Equal(ListAction.Delete, deleted.Action);
            // The two original lines have quantity 3. The deleted line of 2 is gone and the new
            // line of 4 is added, giving 3, 3, 4.
            Assert.Equal(new[] { 3d, 3d, 4d }, _service.GetProductionQualityCheckResultDetailsList(id, _values).Select(l => l.Qty).OrderBy(q => q));
        }

        [Fact]
        public void ALineWithoutAResultFailsValidationAndItsWriteRollsBackTheHeaderAndKeepsTheMarks()
        {
            var inspection = NewInspection(DateTime.Now, 3);
            // Clears the result of the second line, the width line.
            inspection.ProductionQualityCheckResultDetailsList[1].Result = null;
            // The dialogs' Save stops at the line left without a result; the service itself does not check it.
            Assert.True(inspection.ProductionQualityCheckResultDetailsList[1].ValidateProperties());
            Assert.False(inspection.ProductionQualityCheckResultDetailsList[0].ValidateProperties());

            // The save throws on the line with no result. The asserts after it show the header
            // insert was rolled back.
            Assert.Throws<NullReferenceException>(() => Save(inspection));

            Assert.Empty(_service.GetProductionQualityCheckResultByProductionOrder(_order, "ProductionQI"));
            // The id stays 0 and the Insert marks remain, so the same objects can be saved again
            // after a correction.
            Assert.Equal((0, ListAction.Insert), (inspection.ProductionQualityCheckResultID, inspection.Action));
            Assert.All(inspection.ProductionQualityCheckResultDetailsList, l => Assert.Equal(ListAction.Insert, l.Action));
        }

        [Fact]
        public void NonConformitiesAreSavedPerFailingValue()
        {
            // As ProductionNonConformityDialog's New: one line per check point and failing value of its type; sampling is the order's quantity.
            var nonConformity = new ProductionQualityCheckResult { Action = ListAction.Insert, ProductionOrder = _order, QualityCheckType = Code(_checkTypes, "InProductionQI"),
                QualityCheckList = _list, QualityCheckDate = DateTime.Now, SamplingQty = _order.Qty.Value, PassedQty = _order.Qty.Value - 2 };
            // Width has no value type and colour has one failing value, NG, so exactly one line is
            // built.
            foreach (var point in _list.QualityCheckPoints)
                foreach (var value in _values.Where(v => v.QualityValueType.QualityValueTypeID == point.QualityValueType?.QualityValueTypeID && !v.IsPassed))
                    nonConformity.ProductionQualityCheckResultDetailsList.Add(new ProductionQualityCheckResultDetails { Action = ListAction.Insert, QualityCheckPoint = point,
                        QualityValue = value, Qty = 2, Result = Code(_results, "Failed") });

            Save(nonConformity);

            // The header is stored under InProductionQI, so a lookup by ProductionQI finds
            // nothing.
            Assert.Empty(_service.GetProductionQualityCheckResultByProductionOrder(_order, "ProductionQI"));
            var saved = Assert.Single(_service.GetProductionQualityCheckResultByProductionOrder(_order, "InProductionQI"));
            // The sampled quantity is the order's 10, and 10 minus the 2 failing gives 8 passed.
            Assert.Equal((10d, 8d), (saved.SamplingQty, saved.PassedQty));
            var line = Assert.Single(_service.GetProductionQualityCheckResultDetailsList(saved.ProductionQualityCheckResultID, _values));
            Assert.Equal(("NG", 2d, _colour.QualityCheckPointID), (line.QualityValue.QualityValueName, line.Qty, line.QualityCheckPoint.QualityCheckPointID));
        }

        [Fact]
        public void TheSummaryTotalsEachDayAndCheckPointFromTheFirstToTheWholeLastDay()
        {
            // Dates no other test uses: the daily totals cover every inspection of a day.
            var day = new DateTime(1987, 3, 14);
            // On the first day, 5 are sampled with 2 failing on the colour NG line.
            var first = NewInspection(day.AddHours(8), 3);
            first.ProductionQualityCheckResultDetailsList.Add(Line(_colour, 2, false));
            first.SamplingQty = 5;
            first.PassedQty = 3;
            Save(first);
            // 23:00 on the last day falls inside the range, because the range covers that whole
            // day.
            Save(NewInspection(day.AddDays(1).AddHours(23), 4));
            // The inspections on the day before and at midnight after the last day both fall
            // outside the range.
            Save(NewInspection(day.AddDays(-1).AddHours(23), 6));
            Save(NewInspection(day.AddDays(2), 7));

            var daily = _service.GetProductionQualityResultByDates(day, day.AddDays(1));
            var perPoint = _service.GetProductionQualityResultDetailsByDates(day, day.AddDays(1));

            // Day one has 2 failing out of 5 tested, so 2 / 5 = 40%. Day two has 4 tested and none
            // failing.
            Assert.Equal(new[] { (day, 5d, 2d, 40d), (day.AddDays(1), 4d, 0d, 0d) }, daily.Select(d => (d.QualityCheckDate, d.TestedQty, d.FailedQty, d.FailedPercentage)));
            Assert.Equal(new[] { (day, _colour.QualityCheckPointName, 5d, 2d, 40d), (day, _width.QualityCheckPointName, 3d, 0d, 0d),
                    (day.AddDays(1), _colour.QualityCheckPointName, 4d, 0d, 0d), (day.AddDays(1), _width.QualityCheckPointName, 4d, 0d, 0d) },
                perPoint.Select(d => (d.QualityCheckDate, d.QualityCheckPointName, d.TestedQty, d.FailedQty, d.FailedPercentage)));
        }
    }
}
