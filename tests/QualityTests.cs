/*
 * Integration tests for quality values, value types, check points and check lists, run against the
 * test database. Each of the three services is built anew on every access, but all of them share
 * the code lists held by this test instance. Helpers create a uniquely named value type, a value
 * with en-US translations, an InputNumeric check point, and a check list whose points are marked
 * Insert. Each test names its rows with TestDatabase.Unique prefixes, so searches and counts see
 * only its own rows. Edits are written by marking child items with ListAction values, and after
 * each save the marks are checked to read None.
 */
using System.Collections.ObjectModel;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.DAL;
using BELTATRO.Module.Production.Services;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    public class QualityTests
    {
        /// <summary>
        /// The acting user passed to every write.
        /// </summary>
        private readonly AppUser _user = new AppUser { AppUserID = 1 };
        /// <summary>
        /// xUnit creates a new class instance per test, so each test reads these code lists afresh
        /// from the shared code service.
        /// </summary>
        private readonly QualityValueTypes _valueTypes = new QualityValueTypes(TestDatabase.CodeService);
        private readonly QualityResultTypeCodes _resultTypes = new QualityResultTypeCodes(TestDatabase.CodeService);
        private readonly CultureCodes _cultures = new CultureCodes(TestDatabase.CodeService);

        /// <summary>
        /// A new DAL and service are built on each read, but they always get the same _valueTypes
        /// and _cultures. A type added through one service therefore lands in the list that later
        /// services resolve from.
        /// </summary>
        private QualityValueService Values => new QualityValueService(new QualityValueDAL(), _valueTypes, _cultures);
        /// <summary>
        /// The point and list services resolve result and value types from the same lists, so
        /// stored codes can be compared with Assert.Same.
        /// </summary>
        private QualityCheckPointService Points => new QualityCheckPointService(new QualityCheckPointDAL(), _resultTypes, _valueTypes);
        private QualityCheckListService Lists => new QualityCheckListService(new QualityCheckListDAL(), _resultTypes, _valueTypes);

        /// <summary>
        /// First throws if no seeded code has that name, so a missing seed fails the test here
        /// rather than later.
        /// </summary>
        private Code ResultType(string name) => _resultTypes.ListOfCodes.First(c => c.CodeName == name);
        private Code Culture(string name) => _cultures.ListOfCodes.First(c => c.CodeName == name);

        private QualityValueType NewType()
        {
            // The unique name keeps the type from being refused as a duplicate, which would return
            // 0 instead of storing it.
            var type = new QualityValueType { QualityValueTypeName = TestDatabase.Unique("T") };
            Values.AddQualityValueType(type, _user);
            return type;
        }

        private QualityValue NewValue(QualityValueType type, string name, params string[] translations)
        {
            var value = new QualityValue { QualityValueType = type, QualityValueName = name, IsPassed = true };
            // Each translation is marked Insert with the en-US culture so AddQualityValue writes
            // it. After the add the marks read None.
            foreach (string t in translations)
                value.QualityValueTranslationList.Add(new QualityValueTranslation { Action = ListAction.Insert, Culture = Culture("en-US"), Translation = t });
            // The tests later read QualityValueID from the object, so AddQualityValue fills it in
            // there.
            Values.AddQualityValue(value, _user);
            return value;
        }

        private QualityCheckPoint NewPoint(string name)
        {
            var point = new QualityCheckPoint { QualityCheckPointName = name, QualityResultType = ResultType("InputNumeric") };
            // InsertQualityCheckPoint returns the new ID, and the helper copies it onto the point
            // for later lookups and list links.
            point.QualityCheckPointID = Points.InsertQualityCheckPoint(point, _user);
            return point;
        }

        private QualityCheckList NewList(string name, params QualityCheckPoint[] points)
        {
            var list = new QualityCheckList { QualityCheckListName = name };
            foreach (var p in points)
            {
                // The point is already stored by NewPoint. The Insert mark only tells the list
                // save to link it.
                p.Action = ListAction.Insert;
                list.QualityCheckPoints.Add(p);
            }
            Lists.AddQualityCheckList(list, _user);
            return list;
        }

        /// <summary>
        /// Search matches part of a name within one type, and deleted values appear only when asked
        /// for.
        /// </summary>
        [Fact]
        public void QualityValuesAreSearchedPerTypeAndDeletedOnesHiddenUnlessAsked()
        {
            var type = NewType();
            NewValue(type, "alpha");
            var beta = NewValue(type, "beta");
            // An "alpha" of another type, which the per-type search must not return.
            NewValue(NewType(), "alpha");

            // "lph" matches this type's "alpha" but neither "beta" nor the other type's "alpha".
            Assert.Equal(new[] { "alpha" }, Values.GetQualityValues(type, "lph", false).Select(v => v.QualityValueName));
            Values.DeleteQualityValue(beta, _user);
            // After beta is deleted, an empty search without deleted values returns only alpha.
            Assert.Equal(new[] { "alpha" }, Values.GetQualityValues(type, "", false).Select(v => v.QualityValueName));
            // A null search with deleted values included returns both, in name order.
            Assert.Equal(new[] { "alpha", "beta" }, Values.GetQualityValues(type, null, true).Select(v => v.QualityValueName));
        }

        [Fact]
        public void ANewQualityValueIsStoredWithItsTranslations()
        {
            var type = NewType();
            var value = NewValue(type, "good", "fine", "ok");

            var stored = Values.GetQualityValueByID(value.QualityValueID);

            Assert.Equal("good", stored.QualityValueName);
            Assert.True(stored.IsPassed);
            // The stored value's type is the very object NewType added to _valueTypes, not a copy.
            Assert.Same(type, stored.QualityValueType);
            Assert.Equal(new[] { "fine", "ok" }, stored.QualityValueTranslationList.Select(t => t.Translation));
            Assert.Same(Culture("en-US"), stored.QualityValueTranslationList[0].Culture);
            // The marks checked are on the object passed to the add, not on the stored copy.
            Assert.All(value.QualityValueTranslationList, t => Assert.Equal(ListAction.None, t.Action));
        }

        [Fact]
        public void AnEditedQualityValueWritesItsTranslationsByTheirMarks()
        {
            // The value is reloaded by ID so its four translations carry their stored IDs, which
            // the Update and Delete marks need.
            var value = Values.GetQualityValueByID(NewValue(NewType(), "good", "kept", "changed", "dropped", "untouched").QualityValueID);
            var t = value.QualityValueTranslationList;
            value.IsInitialized = true; // as the details pane does: the edit marks the value Update
            value.QualityValueName = "better";
            value.IsPassed = false;
            // Trace: "kept" stays None, "changed" is Update with new text and culture, "dropped"
            // is Delete, "untouched" gets new text but stays None, and "added" is Insert. Only
            // marked rows are written, so the store reads kept, updated, untouched, added.
            t[1].Translation = "updated";
            t[1].Culture = Culture("ja-JP");
            t[1].Action = ListAction.Update;
            t[2].Action = ListAction.Delete;
            t[3].Translation = "not written"; // left None
            t.Add(new QualityValueTranslation { Action = ListAction.Insert, Culture = Culture("ko-KR"), Translation = "added" });

            Values.UpdateQualityValue(value, _user);

            var stored = Values.GetQualityValueByID(value.QualityValueID);
            Assert.Equal("better", stored.QualityValueName);
            Assert.False(stored.IsPassed);
            Assert.Equal(new[] { "kept", "updated", "untouched", "added" }, stored.QualityValueTranslationList.Select(x => x.Translation));
            Assert.Same(Culture("ja-JP"), stored.QualityValueTranslationList[1].Culture);
            // The deleted translation is also removed from the in-memory list, bringing it from
            // five items to four.
            Assert.Equal(4, value.QualityValueTranslationList.Count);
            Assert.All(value.QualityValueTranslationList, x => Assert.Equal(ListAction.None, x.Action));
            // The value's own Update mark, set through IsInitialized, is reset as well.
            Assert.Equal(ListAction.None, value.Action);
        }

        /// <summary>
        /// A new type with a duplicate name or a duplicate description is refused: 0 is returned
        /// and the shared list is left unchanged.
        /// </summary>
        [Fact]
        public void ANewQualityValueTypeJoinsTheSharedListAndADuplicateIsRefused()
        {
            string name = TestDatabase.Unique("T"), description = TestDatabase.Unique("D");
            var type = new QualityValueType { QualityValueTypeName = name, QualityValueTypeDescription = description };

            Assert.True(Values.AddQualityValueType(type, _user) > 0);
            Assert.Contains(type, Values.GetQualityValueTypes());
            // A fresh QualityValueTypes read from the code service also holds the type, so it was
            // stored and not only cached.
            Assert.Contains(new QualityValueTypes(TestDatabase.CodeService).ListOfQualityValueTypes, t => t.QualityValueTypeID == type.QualityValueTypeID);
            // The count is taken after the first add, so the two refused adds must leave it
            // unchanged.
            int count = _valueTypes.ListOfQualityValueTypes.Count;
            Assert.Equal(0, Values.AddQualityValueType(new QualityValueType { QualityValueTypeName = name, QualityValueTypeDescription = "other" }, _user));
            Assert.Equal(0, Values.AddQualityValueType(new QualityValueType { QualityValueTypeName = TestDatabase.Unique("T"), QualityValueTypeDescription = description }, _user));
            Assert.Equal(count, _valueTypes.ListOfQualityValueTypes.Count);
            // An empty (or missing) description is no duplicate.
            Assert.True(Values.AddQualityValueType(new QualityValueType { QualityValueTypeName = TestDatabase.Unique("T") }, _user) > 0);
            // The empty description is not matched against other empty descriptions, so it is
            // stored too.
            Assert.True(Values.AddQualityValueType(new QualityValueType { QualityValueTypeName = TestDatabase.Unique("T"), QualityValueTypeDescription = "" }, _user) > 0);
        }

        [Fact]
        public void CheckPointsArePagedWithTotalAndFilteredCounts()
        {
            // Pages are 1-based and ordered by name.
            string prefix = TestDatabase.Unique("P");
            NewPoint(prefix + "a");
            NewPoint(prefix + "b");
            NewPoint(prefix + "c");
            uint total = 0, filtered = 0;

            // Page 2 of size 2 over the matches a, b and c holds only c. filtered counts the
            // search matches, while total counts all points.
            var page = Points.GetQualityCheckPointsBySearchText(2, 2, prefix, ref total, ref filtered);

            Assert.Equal(new[] { prefix + "c" }, page.Select(p => p.QualityCheckPointName));
            Assert.Equal(3u, filtered);
            Assert.True(total >= 3);
            // Without a search text, page 1 of size 1 holds one point and filtered equals total.
            Assert.Single(Points.GetQualityCheckPointsByFilter(1, 1, ref total, ref filtered));
            Assert.Equal(total, filtered);
        }

        [Fact]
        public void SelectOneAndInputNumericPointsAreCreatedAndEditedWithTypesFromTheSharedLists()
        {
            var valueType = NewType(); // joins _valueTypes, the list the point service resolves from
            var point = new QualityCheckPoint
            {
                QualityCheckPointName = TestDatabase.Unique("P"),
                QualityCheckPointInstruction = "look",
                QualityResultType = ResultType("SelectOne"),
                QualityValueType = valueType
            };
            point.QualityCheckPointID = Points.InsertQualityCheckPoint(point, _user);

            var stored = Points.GetQualityCheckPointByID(point.QualityCheckPointID);
            Assert.Equal("look", stored.QualityCheckPointInstruction);
            Assert.Same(ResultType("SelectOne"), stored.QualityResultType);
            Assert.Same(valueType, stored.QualityValueType);
            // A tolerance never set reads back as null.
            Assert.Null(stored.ToleranceMin);

            stored.QualityResultType = ResultType("InputNumeric");
            // The value type is cleared and tolerances are added when switching to InputNumeric.
            // Reading back checks that the null is written rather than the old type being kept.
            stored.QualityValueType = null;
            stored.ToleranceMin = 1.5;
            stored.ToleranceMax = 2.5;
            Points.UpdateQualityCheckPoint(stored, _user);

            stored = Points.GetQualityCheckPointByID(point.QualityCheckPointID);
            Assert.Same(ResultType("InputNumeric"), stored.QualityResultType);
            Assert.Null(stored.QualityValueType);
            Assert.Equal(1.5, stored.ToleranceMin);
            Assert.Equal(2.5, stored.ToleranceMax);
        }

        [Fact]
        public void TickedCheckPointsAreDeletedAndHiddenFromPagesAndCheckLists()
        {
            string prefix = TestDatabase.Unique("P");
            var a = NewPoint(prefix + "a");
            var b = NewPoint(prefix + "b");
            var c = NewPoint(prefix + "c");
            var list = NewList(TestDatabase.Unique("L"), a, b);
            uint total = 0, filtered = 0;

            // Points a and c are deleted in one call from a collection, leaving b.
            Points.DeleteQualityCheckPoint(new ObservableCollection<QualityCheckPoint> { a, c }, _user);

            Assert.Equal(new[] { prefix + "b" }, Points.GetQualityCheckPointsBySearchText(1, 10, prefix, ref total, ref filtered).Select(p => p.QualityCheckPointName));
            Assert.Equal(1u, filtered);
            // A deleted point is still readable by ID with DeletedFlag set.
            Assert.True(Points.GetQualityCheckPointByID(a.QualityCheckPointID).DeletedFlag);
            // The list was built with a and b. The deleted point drops out of it without the list
            // being edited.
            Assert.Equal(new[] { prefix + "b" }, Lists.GetQualityCheckListByID(list.QualityCheckListID).QualityCheckPoints.Select(p => p.QualityCheckPointName));
        }

        [Fact]
        public void CheckListsAreSearchedAndDeletedOnesHiddenUnlessAsked()
        {
            string prefix = TestDatabase.Unique("L");
            NewList(prefix + "a");
            var b = NewList(prefix + "b");

            // The delete takes only the list ID and no user.
            Lists.DeleteQualityCheckList(b.QualityCheckListID);

            Assert.Equal(new[] { prefix + "a" }, Lists.GetQualityCheckLists(prefix, false).Select(l => l.QualityCheckListName));
            var all = Lists.GetQualityCheckLists(prefix, true);
            // With deleted lists included, both come back in name order, and only b is flagged.
            Assert.Equal(new[] { false, true }, all.Select(l => l.DeletedFlag));
        }

        [Fact]
        public void ANewCheckListIsStoredWithItsPoints()
        {
            string prefix = TestDatabase.Unique("P");
            // Points are passed as b then a, but read back as a then b, ordered by name rather
            // than by insertion.
            var list = NewList(TestDatabase.Unique("L"), NewPoint(prefix + "b"), NewPoint(prefix + "a"));

            var stored = Lists.GetQualityCheckListByID(list.QualityCheckListID);

            Assert.Equal(list.QualityCheckListName, stored.QualityCheckListName);
            Assert.Equal(new[] { prefix + "a", prefix + "b" }, stored.QualityCheckPoints.Select(p => p.QualityCheckPointName));
            Assert.Same(ResultType("InputNumeric"), stored.QualityCheckPoints[0].QualityResultType);
            // The marks checked are on the list object that was passed to the add.
            Assert.All(list.QualityCheckPoints, p => Assert.Equal(ListAction.None, p.Action));
        }

        [Fact]
        public void AnEditedCheckListWritesItsPointsByTheirMarks()
        {
            string prefix = TestDatabase.Unique("P");
            // The list is reloaded so its points carry the state read from the store before they
            // are marked.
            var list = Lists.GetQualityCheckListByID(NewList(TestDatabase.Unique("L"), NewPoint(prefix + "a"), NewPoint(prefix + "b")).QualityCheckListID);
            list.QualityCheckListName += "x";
            list.QualityCheckListDescription = "edited";
            // Point a is marked Delete, and c is stored by NewPoint before being marked Insert
            // into this list.
            list.QualityCheckPoints[0].Action = ListAction.Delete;
            var added = NewPoint(prefix + "c");
            added.Action = ListAction.Insert;
            list.QualityCheckPoints.Add(added);

            Lists.UpdateQualityCheckList(list, _user);

            var stored = Lists.GetQualityCheckListByID(list.QualityCheckListID);
            Assert.Equal(list.QualityCheckListName, stored.QualityCheckListName);
            Assert.Equal("edited", stored.QualityCheckListDescription);
            Assert.Equal(new[] { prefix + "b", prefix + "c" }, stored.QualityCheckPoints.Select(p => p.QualityCheckPointName));
            // The in-memory list also drops the deleted point and keeps c, matching the store.
            Assert.Equal(new[] { prefix + "b", prefix + "c" }, list.QualityCheckPoints.Select(p => p.QualityCheckPointName));
            Assert.All(list.QualityCheckPoints, p => Assert.Equal(ListAction.None, p.Action));
        }

        [Fact]
        public void TheCheckListLookupPagesTheListsMatchingItsSearch()
        {
            string prefix = TestDatabase.Unique("L");
            NewList(prefix + "a");
            NewList(prefix + "b");
            NewList(prefix + "c");
            // List d is deleted, so it is neither paged nor counted. The three matches a, b and c
            // make page 2 of size 2 hold only c.
            Lists.DeleteQualityCheckList(NewList(prefix + "d").QualityCheckListID);
            uint total = 0, filtered = 0;

            var page = Lists.GetQualityCheckListsByPageAndSearchText(2, 2, prefix, ref total, ref filtered);

            Assert.Equal(new[] { prefix + "c" }, page.Select(l => l.QualityCheckListName));
            Assert.Equal(3u, filtered);
            Assert.True(total >= 3);
        }
    }
}
