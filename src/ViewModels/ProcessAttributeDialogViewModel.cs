using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// Picker with a check box a row. Opened with "Filters" (the extra attributes a manufacturing process
    /// already has) it lists the other extra attributes and OK returns the ticked ones as
    /// "SelectedExtraAttributes"; opened without, it lists the process attributes (the sub code types of
    /// the "ProcessAttribute" category) and OK returns the ticked ones as "SelectedCodeTypes".
    /// </summary>
    public class ProcessAttributeDialogViewModel : DataGridDialogViewModelBase<ModelBase, ICodeService>
    {
        private readonly IManufacturingProcessService _manufacturingProcessService;
        private List<ExtraAttribute> _filters;

        public ProcessAttributeDialogViewModel(ICodeService codeService, IManufacturingProcessService manufacturingProcessService) : base(codeService)
        {
            _manufacturingProcessService = manufacturingProcessService;
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            _filters = parameters.GetValue<List<ExtraAttribute>>("Filters");
        }

        protected sealed override void OnLoad()
        {
            if (_entityList.Count == 0)
            {
                if (_filters != null)
                    EntityList = new ObservableCollection<ModelBase>(_manufacturingProcessService.GetExtraAttributes().Where(ea => !_filters.Any(f => f.ExtraAttributeID == ea.ExtraAttributeID)));
                else
                    EntityList = new ObservableCollection<ModelBase>(_service.GetSubCodeTypes(_service.GetCodeTypeByName("ProcessAttribute").CodeTypeID));
                NumberOfRows = "(" + _entityList.Count.ToString() + ")";
            }
        }

        protected sealed override void CloseDialog(string parameter)
        {
            if (parameter?.ToLower() != "true")
            {
                base.CloseDialog(parameter);
                return;
            }
            List<ModelBase> selected = _entityList.Where(c => c.IsSelected).ToList();
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("SelectedCodeTypes", selected.OfType<CodeType>().ToList());
            parameters.Add("SelectedExtraAttributes", selected.OfType<ExtraAttribute>().ToList());
            RaiseRequestClose(new DialogResult(ButtonResult.OK, parameters));
        }
    }
}
