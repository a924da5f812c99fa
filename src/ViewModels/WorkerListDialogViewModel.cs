/*
 * Shows a dialog listing workers of a chosen type for picking. OnDialogOpened reads the message,
 * the type, the selection mode and a Filters list. OnLoad fetches workers once and tags any worker
 * in Filters as NotSelectable. In multi-select mode, OK returns all checked rows under
 * "SelectedWorkers". In "SelectOne" mode, a selection change closes the dialog at once with that
 * worker under "SelectedWorker".
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// The ViewModel class for the worker list dialog.
    /// </summary>
    public class WorkerListDialogViewModel : DataGridDialogViewModelBase<Worker, IWorkerService>
    {
        #region Fields
        private string _workerType;

        #endregion

        #region Properties
        private bool _isMultiSelect;
        public bool IsMultiSelect
        {
            get { return _isMultiSelect; }
            set { SetProperty(ref _isMultiSelect, value); }
        }
        #endregion

        #region Commands
        public DelegateCommand<object> SelectionChangedCommand { get; private set; }
        /// <summary>
        /// "MultiSelect" is the default; any value other than "SelectOne" behaves as multi-select.
        /// </summary>
        private string _mode = "MultiSelect";
        #endregion
        #region Constructors
        public WorkerListDialogViewModel(IWorkerService workerService) : base(workerService)
        {
            //Dialog member commands.
            SelectionChangedCommand = new DelegateCommand<object>(this.OnSelectionChanged);
        }
        #endregion

        #region Methods
        protected sealed override void OnLoad()
        {
            if (_entityList.Count == 0)
            {
                GetEntitiesByName();
            }
            // Tagging runs on every load, including when an existing list is reused, and matches
            // workers by WorkerID.
            foreach (Worker w in _entityList)
            {
                if (_filterList != null)
                {
                    if (_filterList.Any(f => f.WorkerID == w.WorkerID))
                        w.Action = ListAction.NotSelectable;
                }
            }
        }

        private void OnSelectionChanged(object parameter)
        {
            if (_mode.Equals("SelectOne"))
            {
                ButtonResult result = ButtonResult.None;

                if (parameter != null)
                {
                    result = ButtonResult.OK;
                }

                IDialogParameters parameters = new DialogParameters();

                parameters.Add("SelectedWorker", parameter);
                RaiseRequestClose(new DialogResult(result, parameters));
            }
        }

        public void GetEntitiesByName()
        {
            // An empty search text is passed, and _workerType, set in OnDialogOpened, narrows the
            // result; the count shown is the number of rows returned.
            EntityList = new ObservableCollection<Worker>(_service.GetWorkers("", _workerType));
            NumberOfRows = "(" + _entityList.Count.ToString() + ")";
        }

        protected sealed override void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            // Cancel and unknown parameters send back null under "SelectedWorkers";
            // WorkerDetailsViewModel reads it only on OK.
            List<Worker> selectedWorkers = null;
            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;

                selectedWorkers = EntityList.Where(p => p.IsSelected == true).ToList();
                // Checks are cleared on the returned objects themselves, because the caller adds
                // these instances to its own list, where IsSelected marks rows for deletion.
                selectedWorkers.ForEach(s => s.IsSelected = false);

            }
            else if (parameter?.ToLower() == "false") result = ButtonResult.Cancel;

            IDialogParameters parameters = new DialogParameters();

            ////Send back selected workers.
            parameters.Add("SelectedWorkers", selectedWorkers);

            RaiseRequestClose(new DialogResult(result, parameters));
        }

        /// <summary>
        /// Get parameters required : message, filters ( workers already in the list, which are not selectable ),
        /// worker type and selection mode.
        /// </summary>
        /// <param name="parameters"></param>
        public sealed override void OnDialogOpened(IDialogParameters parameters)
        {
            // The message key is the lowercase "message".
            Message = parameters.GetValue<string>("message");
            _filterList = parameters.GetValue<List<Worker>>("Filters");

            _workerType = parameters.GetValue<string>("WorkerType");
            // A missing "Mode" keeps the default.
            _mode = parameters.GetValue<string>("Mode") ?? _mode;
            // IsMultiSelect lets the view switch between check boxes and single selection to match
            // _mode.
            if (_mode.Equals("SelectOne"))
                IsMultiSelect = false;
            else
                IsMultiSelect = true;
        }
        #endregion


    }

}
