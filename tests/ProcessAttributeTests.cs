/*
 * Drives CodeService through the steps of the process-attribute codes screen. A code is added
 * under the ProcessAttribute category with sub code type Thickness and optional translations, then
 * found by search text, read back, edited and deleted. Translations carry a ListAction. The edit
 * test checks that removing one culture's translation and inserting another of the same culture in
 * one update leaves a single row per culture.
 */
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;
using BELTATRO.Core.Services;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>The process-attribute codes screen (list, new, edit with translations, delete) through CodeService.</summary>
    public class ProcessAttributeTests
    {
        private readonly CodeService _service = TestDatabase.CodeService;
        private readonly AppUser _user = new AppUser { AppUserID = 1 };

        // As the list sends it to the details view: the category, the chosen sub code type and
        // the translations the details view adds as Create.
        private Code NewCode(string name, params string[] cultures)
        {
            CodeType category = _service.GetCodeTypeByName("ProcessAttribute");
            // First throws if the category has no Thickness sub code type.
            Code code = new Code { CodeName = name, CodeType = category, SubCodeType = _service.GetSubCodeTypes(category.CodeTypeID).First(t => t.CodeTypeName == "Thickness") };
            foreach (string culture in cultures)
                code.CodeTranslationList.Add(new CodeTranslation { Action = ListAction.Insert, Culture = culture, Translation = name + culture });
            // AddCode returns the new ID, which is written back so tests can read the code again.
            code.CodeID = _service.AddCode(code, _user);
            return code;
        }

        [Fact]
        public void TheListFindsTheCategorysCodesBySearchText()
        {
            string name = TestDatabase.Unique("Medium");
            NewCode(name);

            // Part of the name, without its first two characters, finds exactly this code.
            Code found = Assert.Single(_service.GetCodes("ProcessAttribute", name.Substring(2)));
            Assert.Equal(name, found.CodeName);
            Assert.Equal("Thickness", found.SubCodeType.CodeTypeName);
        }

        [Fact]
        public void ANewCodeIsStoredWithItsTranslations()
        {
            Code code = NewCode(TestDatabase.Unique("Thin"), "en-US", "ko-KR");

            Code stored = _service.GetCodeByID(code.CodeID);

            Assert.True(code.CodeID > 0);
            Assert.Equal(code.CodeName, stored.CodeName);
            Assert.Equal("Thickness", stored.SubCodeType.CodeTypeName);
            // Translations read back in the order they were added.
            Assert.Equal(new[] { "en-US", "ko-KR" }, stored.CodeTranslationList.Select(t => t.Culture));
        }

        [Fact]
        public void AnEditReplacesATranslationOfTheSameCultureAndUpdatesTheOthers()
        {
            Code code = _service.GetCodeByID(NewCode(TestDatabase.Unique("Thick"), "en-US", "ko-KR").CodeID);
            // As the details view's Show and Delete leave them.
            foreach (CodeTranslation t in code.CodeTranslationList)
                t.IsInitialized = true;
            // en-US is marked Delete, ko-KR is edited without a mark, and a new en-US is added
            // marked Insert.
            code.CodeTranslationList[0].Action = ListAction.Delete;
            code.CodeTranslationList[1].Translation = "updated";
            code.CodeTranslationList.Add(new CodeTranslation { Action = ListAction.Insert, Culture = "en-US", Translation = "replaced" });

            _service.UpdateCode(code, _user);

            Code stored = _service.GetCodeByID(code.CodeID);
            // ko-KR now comes first with its new text, and en-US holds only the replacement.
            Assert.Equal(new[] { "ko-KR:updated", "en-US:replaced" }, stored.CodeTranslationList.Select(t => t.Culture + ":" + t.Translation));
            // The deleted row leaves the caller's list too, leaving two.
            Assert.Equal(2, code.CodeTranslationList.Count);
        }

        [Fact]
        public void ADeletedCodeLeavesTheList()
        {
            Code code = NewCode(TestDatabase.Unique("Gone"));

            _service.DeleteCode(code, _user);

            // A deleted code no longer comes up in the list search.
            Assert.Empty(_service.GetCodes("ProcessAttribute", code.CodeName));
        }
    }
}
