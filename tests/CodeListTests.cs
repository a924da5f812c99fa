/*
 * Builds a UOM code list from the shared test code service and checks which codes and code types
 * it holds.
 */
using System.Linq;
using BELTATRO.Core.Codes;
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
            // Equal compares in order, so the code types must arrive as Length, Weight, Quantity.
            Assert.Equal(new[] { "Length", "Weight", "Quantity" }, uomCodes.ListOfCodeTypes.Select(t => t.CodeTypeName));
            Assert.DoesNotContain(uomCodes.ListOfCodes, c => c.CodeName == "Individual");
        }

    }
}
