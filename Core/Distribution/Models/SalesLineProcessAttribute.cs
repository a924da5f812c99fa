/*
 * Holds a sales line's process details: wood pattern, changeable label text and special notes.
 * Unlike the other Distribution models, each setter writes a backing field through
 * ModelBase.SetProperty rather than using an auto-property.
 */
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Distribution.Models
{
    public class SalesLineProcessAttribute : ModelBase
    {
        private SalesLine _salesLine;
        private WoodPattern _woodPattern;
        private string _changeableLabelText;
        private string _specialNotes;

        public SalesLine SalesLine { get => _salesLine; set => SetProperty(ref _salesLine, value); }
        public WoodPattern WoodPattern { get => _woodPattern; set => SetProperty(ref _woodPattern, value); }
        public string ChangeableLabelText { get => _changeableLabelText; set => SetProperty(ref _changeableLabelText, value); }
        public string SpecialNotes { get => _specialNotes; set => SetProperty(ref _specialNotes, value); }
    }
}
