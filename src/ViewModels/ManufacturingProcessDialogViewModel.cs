/*
 * Backs a dialog that lists manufacturing processes for multi-selection. OnDialogOpened takes a
 * message and the caller's already-chosen processes as Filters; OnLoad fills the list from the
 * service when it is empty and tags filtered processes with Action -1. Closing with "true" returns
 * the selected processes under SelectedManufacturingProcesses with OK and clears their selection;
 * "false" gives Cancel and a null list.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ManufacturingProcessDialogViewModel : DataGridDialogViewModelBase<ManufacturingProcess, IManufacturingProcessService>
    {
        public ManufacturingProcessDialogViewModel(IManufacturingProcessService manufacturingProcessService) : base(manufacturingProcessService)
        {
            Title = (string)(Application.Current.Resources["Title.ManufacturingProcesses"]);
        }

        /// <summary>
        /// FilterList에 있는 것은 Entity.Action값을 -1로 변경
        /// </summary>
        protected sealed override void OnLoad()
        {
            // The service is queried only when the list is empty; a filled list keeps its objects
            // along with their Action values.
            if (_entityList.Count == 0)
            {
                GetEntitiesByName();
            }

            foreach (ManufacturingProcess process in _entityList)
            {
                if (_filterList != null)
                {
                    // Processes already chosen by the caller get Action -1, a value outside the
                    // named ListAction members, which the view uses to grey them out. A mark set
                    // on an earlier open is cleared when the process is no longer in the filter.
                    if (_filterList.Any(f => f.ManufacturingProcessID == process.ManufacturingProcessID)) process.Action = (ListAction)(-1);
                    else if (process.Action == (ListAction)(-1)) process.Action = ListAction.None;
                }
            }
        }

        public void GetEntitiesByName()
        {
            EntityList = new System.Collections.ObjectModel.ObservableCollection<ManufacturingProcess>(_service.GetManufacturingProcesses("", false));
            // Shows the row count in parentheses, e.g. 12 processes give "(12)".
            NumberOfRows = "(" + _entityList.Count.ToString() + ")";
        }

        protected sealed override void CloseDialog(string parameter)
        {
            ButtonResult btnResult = ButtonResult.None;
            List<ManufacturingProcess> returnEntityList = null;
            // Compared in lower case, so "True" also counts. Any other value, or null, closes with
            // ButtonResult.None and a null list.
            if (parameter?.ToLower() == "true")
            {
                btnResult = ButtonResult.OK;
                returnEntityList = _entityList.Where(p => p.IsSelected == true).ToList();
                returnEntityList.ForEach(s => s.IsSelected = false);        //selection 상태 해제
            }
            else if (parameter?.ToLower() == "false") btnResult = ButtonResult.Cancel;

            IDialogParameters returnValue = new DialogParameters();
            returnValue.Add("SelectedManufacturingProcesses", returnEntityList);        //추가된 Model
            RaiseRequestClose(new DialogResult(btnResult, returnValue));
        }

        public sealed override void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("message");
            _filterList = parameters.GetValue<List<ManufacturingProcess>>("Filters");
        }
    }
}
