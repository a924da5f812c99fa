using System.Linq;
using BELTATRO.Core.Codes;
using BELTATRO.DAL;
using BELTATRO.Module.Production.Services;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    public class CodeListTests
    {
        [Fact]
        public void ACodeListFillsItselfUnderItsCategory()
        {
            var uomCodes = new UOMCodes(TestDatabase.CodeService);

            Assert.Contains(uomCodes.ListOfCodes, c => c.CodeName == "kg" && c.SubCodeType.CodeTypeName == "Weight");
            Assert.Equal(new[] { "Length", "Weight", "Quantity" }, uomCodes.ListOfCodeTypes.Select(t => t.CodeTypeName));
            Assert.DoesNotContain(uomCodes.ListOfCodes, c => c.CodeName == "Individual");
        }

        [Fact]
        public void ACodeMissingFromItsListResolvesToNull()
        {
            var codeService = TestDatabase.CodeService;
            var uomCodes = new UOMCodes(codeService);
            var statusCodes = new EquipmentStatusCodes(codeService);
            var service = new EquipmentService(new EquipmentDAL(), uomCodes, statusCodes);
            var equipment = new Core.Production.Models.Equipment
            {
                EquipmentCode = TestDatabase.Unique("E"),
                EquipmentName = "press",
                EquipmentStatus = uomCodes.ListOfCodes.First(), // a code of another category
                SizeUOM = uomCodes.ListOfCodes.First()
            };
            int id = service.InsertEquipment(equipment, new Core.Models.AppUser { AppUserID = 1 });

            var stored = service.GetEquipmentByID(id);

            Assert.Null(stored.EquipmentStatus);
            Assert.Same(uomCodes.ListOfCodes.First(), stored.SizeUOM);
        }
    }
}
