/*
 * Runs EquipmentService against the test database: search by code, name and status, a full
 * round-trip with an edit, soft deletion, and the equipment picker dialog. Codes and names come
 * from TestDatabase.Unique, and the searches are narrowed by them, so other rows don't enter the
 * asserted lists. Codes read back are checked by reference against the UOM and status lists given
 * to the service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.DAL;
using BELTATRO.Module.Production.Services;
using BELTATRO.Module.Production.ViewModels;
using Prism.Services.Dialogs;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    public class EquipmentTests
    {
        /// <summary>
        /// Stored as the modifier; the round-trip test reads it back with the name Administrator.
        /// </summary>
        private static readonly AppUser Login = new AppUser { AppUserID = 1 };
        private readonly UOMCodes _uoms = new UOMCodes(TestDatabase.CodeService);
        private readonly EquipmentStatusCodes _statuses = new EquipmentStatusCodes(TestDatabase.CodeService);
        private readonly EquipmentService _service;

        public EquipmentTests()
        {
            _service = new EquipmentService(new EquipmentDAL(), _uoms, _statuses);
        }

        /// <summary>
        /// First throws if no status has this name.
        /// </summary>
        private Code Status(string name) => _statuses.ListOfCodes.First(c => c.CodeName == name);

        /// <summary>
        /// Writes the ID returned by the insert back into the object, so later calls can use it.
        /// </summary>
        private Equipment Add(string code, string name, string status)
        {
            var equipment = new Equipment { EquipmentCode = code, EquipmentName = name, EquipmentStatus = Status(status) };
            equipment.EquipmentID = _service.InsertEquipment(equipment, Login);
            return equipment;
        }

        private string[] Codes(string code, string name, int? statusID, bool chkDelete) =>
            _service.GetEquipments(code, name, statusID, chkDelete).Select(e => e.EquipmentCode).ToArray();

        [Fact]
        public void EquipmentIsFoundByPartOfItsCodeOrNameAndByStatus()
        {
            string prefix = TestDatabase.Unique("E");
            string name = TestDatabase.Unique("press");
            Add(prefix + "1", name, "Running");
            Add(prefix + "2", "lathe", "Stopped");

            // The lowercased prefix still finds both, so the code search ignores case.
            Assert.Equal(new[] { prefix + "1", prefix + "2" }, Codes(prefix.ToLower(), null, null, false));
            // A middle part of the name in upper case finds the press.
            Assert.Equal(new[] { prefix + "1" }, Codes("", name.Substring(2).ToUpper(), null, false));
            // A status ID narrows the result to the Stopped one.
            Assert.Equal(new[] { prefix + "2" }, Codes(prefix, "", Status("Stopped").CodeID, false));
            // The picker's call: status 0 means every status.
            Assert.Equal(new[] { prefix + "1", prefix + "2" }, Codes(prefix, "", 0, false));
        }

        [Fact]
        public void CreatedEquipmentIsStoredWithEveryFieldAndAnEditReplacesThem()
        {
            Code meter = _uoms.ListOfCodes.First(c => c.CodeName == "m");
            Code kg = _uoms.ListOfCodes.First(c => c.CodeName == "kg");
            var equipment = new Equipment
            {
                EquipmentCode = TestDatabase.Unique("C"), EquipmentName = "press", EquipmentDescription = "hydraulic",
                Manufacturer = "maker", Model = "M1", AcquisitionDate = new DateTime(2024, 5, 6), Width = 1.5, Height = 2,
                Depth = 0.25, SizeUOM = meter, Weight = 120.5, WeightUOM = kg, IPAddress = "10.0.0.9", EquipmentStatus = Status("Running")
            };
            equipment.EquipmentID = _service.InsertEquipment(equipment, Login);

            Equipment stored = _service.GetEquipmentByID(equipment.EquipmentID);
            // Every plain field comes back unchanged; Height, set from the integer 2, compares as
            // the double 2.0.
            Assert.Equal(new object[] { equipment.EquipmentCode, "press", "hydraulic", "maker", "M1", new DateTime(2024, 5, 6), 1.5, 2.0, 0.25, 120.5, "10.0.0.9" },
                new object[] { stored.EquipmentCode, stored.EquipmentName, stored.EquipmentDescription, stored.Manufacturer, stored.Model,
                    stored.AcquisitionDate, stored.Width, stored.Height, stored.Depth, stored.Weight, stored.IPAddress });
            Assert.Same(meter, stored.SizeUOM);
            Assert.Same(kg, stored.WeightUOM);
            Assert.Same(Status("Running"), stored.EquipmentStatus);
            // The modifier is read back as a user record, here the one with ID 1.
            Assert.Equal("Administrator", stored.ModifiedBy.Name);

            stored.EquipmentName = "big press";
            stored.EquipmentStatus = Status("Stopped");
            // Clearing the size unit stores no unit, as the read-back shows.
            stored.SizeUOM = null;
            _service.UpdateEquipment(stored, Login);

            Equipment edited = _service.GetEquipmentByID(equipment.EquipmentID);
            Assert.Equal("big press", edited.EquipmentName);
            Assert.Same(Status("Stopped"), edited.EquipmentStatus);
            Assert.Null(edited.SizeUOM);
        }

        [Fact]
        public void DeletedEquipmentIsFlaggedAndFoundOnlyWhenDeletedOnesAreAskedFor()
        {
            string code = TestDatabase.Unique("D");
            Equipment equipment = Add(code, "old", "Stopped");

            _service.DeleteEquipment(equipment.EquipmentID, Login);

            // Once deleted, the equipment leaves the ordinary search but comes back when deleted
            // ones are asked for, with its flag set.
            Assert.Empty(Codes(code, "", null, false));
            Assert.Equal(new[] { code }, Codes(code, "", Status("Stopped").CodeID, true));
            Assert.True(_service.GetEquipmentByID(equipment.EquipmentID).DeletedFlag);
        }

        [Fact]
        public void ThePickerPreTicksTheFilteredEquipmentAndReturnsTheTickedOnes()
        {
            string prefix = TestDatabase.Unique("P");
            Equipment chosen = Add(prefix + "1", "chosen", "Running");
            _service.DeleteEquipment(Add(prefix + "2", "other", "Stopped").EquipmentID, Login);
            var picker = new EquipmentListDialogViewModel(_service);
            IDialogResult result = null;
            // RequestClose hands over the dialog result, which is caught here for the asserts.
            picker.RequestClose += r => result = r;
            var parameters = new DialogParameters();
            // Filters names the equipment to pre-tick; the deleted one is listed too but stays
            // unticked.
            parameters.Add("Filters", new List<Equipment> { chosen });
            parameters.Add("Mode", "MultiSelect");

            picker.OnDialogOpened(parameters);
            // The test opens the dialog with its parameters before it loads the list.
            picker.LoadedCommand.Execute(null);
            var mine = picker.EntityList.Where(e => e.EquipmentCode.StartsWith(prefix)).ToList();
            Assert.Equal(new[] { true, false }, mine.Select(e => e.IsSelected));
            // The argument true closes with OK, and SelectedEquipments holds only the ticked
            // equipment.
            picker.CloseDialogCommand.Execute("true");

            Assert.Equal(ButtonResult.OK, result.Result);
            var selected = result.Parameters.GetValue<ObservableCollection<Equipment>>("SelectedEquipments").Where(e => e.EquipmentCode.StartsWith(prefix));
            Assert.Equal(new[] { chosen.EquipmentID }, selected.Select(e => e.EquipmentID));
        }

        [Fact]
        public void ThePickerOpenedWithoutAModeTicksSeveral()
        {
            var picker = new EquipmentListDialogViewModel(_service);

            // With no Mode parameter at all, the picker is still multi-select.
            picker.OnDialogOpened(new DialogParameters());

            Assert.True(picker.IsMultiSelect);
        }
    }
}
