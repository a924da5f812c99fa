/*
 * Runs ManufacturingProcessService against the test database: adding a process with its attribute
 * and quality-attribute rows, search by name, edits, soft deletion, and
 * ProcessAttributeDialogViewModel in its two modes. Each row carries a ListAction, and an update
 * writes only the header and rows marked for it. After a save, the objects hold their new IDs and
 * None as their action. Process names and extra-attribute names are unique, so searches reach only
 * this test's rows.
 */
using System.Collections.Generic;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Services;
using BELTATRO.Module.Production.Services;
using BELTATRO.Module.Production.ViewModels;
using Prism.Services.Dialogs;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>The service's paths of the process screens; the view model's CollectionView part needs WPF.</summary>
    public class ManufacturingProcessTests
    {
        private static readonly CodeService Codes = TestDatabase.CodeService;
        private readonly ManufacturingProcessService _service = TestDatabase.ManufacturingProcessService;
        /// <summary>
        /// ID 1 is read back as the modifier named Administrator.
        /// </summary>
        private readonly AppUser _user = new AppUser { AppUserID = 1 };

        // No service of the program writes extra attributes.
        private static ExtraAttribute NewExtraAttribute() => new ExtraAttribute { ExtraAttributeID = TestDatabase.Scalar(
            "INSERT INTO extra_attribute (extra_attribute_name) VALUES (@n) RETURNING extra_attribute_id", "n", TestDatabase.Unique("ea")) };

        /// <summary>
        /// A row marked Insert, so a save writes it; sortOrder defaults to 0.
        /// </summary>
        private static ManufacturingProcessAttribute Attribute(ExtraAttribute ea, int sortOrder = 0)
        {
            return new ManufacturingProcessAttribute { ExtraAttribute = ea, Action = ListAction.Insert, SortOrder = sortOrder };
        }

        private static ManufacturingProcessQualityAttribute QualityAttribute(ExtraAttribute ea)
        {
            return new ManufacturingProcessQualityAttribute { ExtraAttribute = ea, Action = ListAction.Insert };
        }

        /// <summary>
        /// A process of the Printing type with a quality check required; First throws if that code
        /// is missing.
        /// </summary>
        private ManufacturingProcess NewProcess(string name)
        {
            return new ManufacturingProcess
            {
                ManufacturingProcessName = name,
                ManufacturingProcessType = new ProcessTypeCodes(Codes).ListOfCodes.First(c => c.CodeName == "Printing"),
                IsQualityCheckRequired = true
            };
        }

        [Fact]
        public void ANewProcessIsStoredWithItsAttributesAndItsIDReturned()
        {
            // Two new extra attributes, one for the ordinary row and one for the quality row.
            var pa = NewExtraAttribute();
            var qa = NewExtraAttribute();
            var process = NewProcess(TestDatabase.Unique("mp"));
            process.ProcessAttributeList.Add(Attribute(pa, 2));
            process.ProcessQualityAttributeList.Add(QualityAttribute(qa));

            int id = _service.AddManufacturingProcess(process, _user);

            var stored = _service.GetManufacturingProcessByID(id);
            Assert.Equal(process.ManufacturingProcessName, stored.ManufacturingProcessName);
            Assert.Equal("Printing", stored.ManufacturingProcessType.CodeName);
            Assert.True(stored.IsQualityCheckRequired);
            Assert.Equal("Administrator", stored.ModifiedBy.Name);
            var storedPa = Assert.Single(stored.ProcessAttributeList);
            // The attribute row keeps its sort order of 2.
            Assert.Equal((pa.ExtraAttributeID, 2), (storedPa.ExtraAttribute.ExtraAttributeID, storedPa.SortOrder));
            Assert.Equal(qa.ExtraAttributeID, Assert.Single(stored.ProcessQualityAttributeList).ExtraAttribute.ExtraAttributeID);
            // The new row IDs are handed back and the rows count as stored.
            Assert.Equal(id, process.ManufacturingProcessID);
            // The row in the caller's list now holds the stored row's ID.
            Assert.Equal(storedPa.ManufacturingProcessAttributeID, process.ProcessAttributeList[0].ManufacturingProcessAttributeID);
            Assert.Equal(ListAction.None, process.ProcessQualityAttributeList[0].Action);
        }

        [Fact]
        public void SearchFindsProcessesByNameWithTheirAttributes()
        {
            string token = TestDatabase.Unique("mp");
            var ea = NewExtraAttribute();
            var first = NewProcess(token + "a");
            first.ProcessAttributeList.Add(Attribute(ea));
            _service.AddManufacturingProcess(first, _user);
            _service.AddManufacturingProcess(NewProcess(token + "b"), _user);

            // The token finds both processes by part of their names; with a appended, only the
            // first is found, with its attribute row loaded.
            Assert.Equal(2, _service.GetManufacturingProcesses(token, false).Count);
            var found = Assert.Single(_service.GetManufacturingProcesses(token + "a", false));
            Assert.Equal("Printing", found.ManufacturingProcessType.CodeName);
            Assert.Equal(ea.ExtraAttributeID, Assert.Single(found.ProcessAttributeList).ExtraAttribute.ExtraAttributeID);
        }

        [Fact]
        public void AnEditWritesTheHeaderAndTheRowsMarkedNewOrChanged()
        {
            var kept = NewExtraAttribute();
            var changed = NewExtraAttribute();
            var process = NewProcess(TestDatabase.Unique("mp"));
            process.ProcessAttributeList.Add(Attribute(kept, 1));
            process.ProcessAttributeList.Add(Attribute(changed, 2));
            int id = _service.AddManufacturingProcess(process, _user);

            var edited = _service.GetManufacturingProcessByID(id);
            // Marked Update, so the header's new name is written, unlike the unmarked header in
            // the next test.
            edited.Action = ListAction.Update;
            edited.ManufacturingProcessName += "x";
            edited.ProcessAttributeList.First(a => a.ExtraAttribute.ExtraAttributeID == kept.ExtraAttributeID).SortOrder = 8; // unmarked: not written
            var changedRow = edited.ProcessAttributeList.First(a => a.ExtraAttribute.ExtraAttributeID == changed.ExtraAttributeID);
            // Marked Update, so its new sort order of 9 is written.
            changedRow.SortOrder = 9;
            changedRow.Action = ListAction.Update;
            var added = NewExtraAttribute();
            edited.ProcessAttributeList.Add(Attribute(added, 5));
            edited.ProcessQualityAttributeList.Add(QualityAttribute(added));
            _service.UpdateManufacturingProcess(edited, _user);

            var stored = _service.GetManufacturingProcessByID(id);
            Assert.Equal(edited.ManufacturingProcessName, stored.ManufacturingProcessName);
            // The expected order follows the sort orders 1, 5, 9: kept stays at 1 because its
            // change to 8 was unmarked.
            Assert.Equal(new[] { (kept.ExtraAttributeID, 1), (added.ExtraAttributeID, 5), (changed.ExtraAttributeID, 9) },
                stored.ProcessAttributeList.Select(a => (a.ExtraAttribute.ExtraAttributeID, a.SortOrder)));
            // The new quality-attribute row is the only one.
            Assert.Equal(added.ExtraAttributeID, Assert.Single(stored.ProcessQualityAttributeList).ExtraAttribute.ExtraAttributeID);
        }

        [Fact]
        public void RowsMarkedDeletedAreRemovedAndAnUnmarkedHeaderIsNotWritten()
        {
            var kept = NewExtraAttribute();
            var removed = NewExtraAttribute();
            var process = NewProcess(TestDatabase.Unique("mp"));
            process.ProcessAttributeList.Add(Attribute(kept));
            process.ProcessAttributeList.Add(Attribute(removed));
            process.ProcessQualityAttributeList.Add(QualityAttribute(removed));
            int id = _service.AddManufacturingProcess(process, _user);

            var edited = _service.GetManufacturingProcessByID(id);
            // The name changes but the header is not marked Update, so the stored name stays the
            // original.
            edited.ManufacturingProcessName += "x";
            edited.ProcessAttributeList.First(a => a.ExtraAttribute.ExtraAttributeID == removed.ExtraAttributeID).Action = ListAction.Delete;
            edited.ProcessQualityAttributeList[0].Action = ListAction.Delete;
            _service.UpdateManufacturingProcess(edited, _user);

            // After the update, the deleted row is gone from the caller's list as well.
            Assert.Equal(kept.ExtraAttributeID, Assert.Single(edited.ProcessAttributeList).ExtraAttribute.ExtraAttributeID);
            var stored = _service.GetManufacturingProcessByID(id);
            Assert.Equal(process.ManufacturingProcessName, stored.ManufacturingProcessName);
            Assert.Equal(kept.ExtraAttributeID, Assert.Single(stored.ProcessAttributeList).ExtraAttribute.ExtraAttributeID);
            Assert.Empty(stored.ProcessQualityAttributeList);
        }

        [Fact]
        public void ADeletedProcessIsFoundOnlyWhenDeletedOnesAreAskedFor()
        {
            var ea = NewExtraAttribute();
            var process = NewProcess(TestDatabase.Unique("mp"));
            process.ProcessAttributeList.Add(Attribute(ea));
            // One row of each kind, so the delete can be checked to clear both lists.
            process.ProcessQualityAttributeList.Add(QualityAttribute(ea));
            int id = _service.AddManufacturingProcess(process, _user);

            // Deleting flags the process and, as the asserts show, leaves it with no attribute or
            // quality-attribute rows.
            _service.DeleteManufacturingProcess(id, _user);

            // Not found unless deleted ones are asked for.
            Assert.Empty(_service.GetManufacturingProcesses(process.ManufacturingProcessName, false));
            // Even when found, a deleted process has no attribute rows.
            Assert.Empty(Assert.Single(_service.GetManufacturingProcesses(process.ManufacturingProcessName, true)).ProcessAttributeList);
            var stored = _service.GetManufacturingProcessByID(id);
            Assert.True(stored.DeletedFlag);
            Assert.Empty(stored.ProcessQualityAttributeList);
        }

        [Fact]
        public void ThePickerOffersTheUnchosenExtraAttributesWithFiltersAndTheAttributeTypesWithout()
        {
            var chosen = NewExtraAttribute();
            var other = NewExtraAttribute();
            IDialogResult result = null;
            // The same picker serves both modes, told apart by the parameters given on opening.
            var picker = new ProcessAttributeDialogViewModel(Codes, _service);
            picker.RequestClose += r => result = r;
            // Filters lists the extra attributes already chosen, and the picker leaves them out of
            // its offer.
            picker.OnDialogOpened(new DialogParameters { { "Filters", new List<ExtraAttribute> { chosen } } });
            picker.LoadedCommand.Execute(null);
            var offered = picker.EntityList.Cast<ExtraAttribute>().ToList();
            Assert.DoesNotContain(offered, ea => ea.ExtraAttributeID == chosen.ExtraAttributeID);
            offered.Single(ea => ea.ExtraAttributeID == other.ExtraAttributeID).IsSelected = true;
            // Closing with true returns the ticked extra attributes under SelectedExtraAttributes.
            picker.CloseDialogCommand.Execute("true");
            Assert.Equal(new[] { other.ExtraAttributeID }, result.Parameters.GetValue<List<ExtraAttribute>>("SelectedExtraAttributes").Select(ea => ea.ExtraAttributeID));

            // A product step's picker (no parameters) offers the process attributes, the sub code types of ProcessAttribute.
            picker = new ProcessAttributeDialogViewModel(Codes, _service);
            picker.RequestClose += r => result = r;
            picker.OnDialogOpened(new DialogParameters());
            picker.LoadedCommand.Execute(null);
            // In this mode the list holds code types, not extra attributes.
            var types = picker.EntityList.Cast<CodeType>().ToList();
            Assert.Equal(new[] { "Color", "Thickness" }, types.Select(t => t.CodeTypeName));
            // Ticking the second, Thickness, returns only it under SelectedCodeTypes, with OK.
            types[1].IsSelected = true;
            picker.CloseDialogCommand.Execute("true");
            Assert.Equal(ButtonResult.OK, result.Result);
            Assert.Equal("Thickness", Assert.Single(result.Parameters.GetValue<List<CodeType>>("SelectedCodeTypes")).CodeTypeName);
        }
    }
}
