/*
 * Backs an equipment picker dialog that lists equipment, pre-ticks items the caller passes in, and
 * returns either one clicked item or every ticked item. OnDialogOpened reads the mode and the
 * filter list. OnLoad fetches the list when it is empty and applies the ticks. OnSelectionChanged
 * (in "SelectOne" mode) or CloseDialog then closes the dialog with the result.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BELTATRO.Module.Production.ViewModels
{
    public class EquipmentListDialogViewModel : DataGridDialogViewModelBase<Equipment, IEquipmentService>
    {
        private bool _isMultiSelect;
        /// <summary>
        /// Mirrors _mode for the view: false only for "SelectOne".
        /// </summary>
        public bool IsMultiSelect
        {
            get { return _isMultiSelect; }
            set { SetProperty(ref _isMultiSelect, value); }
        }

        public DelegateCommand<Object> SelectionChangedCommand { get; private set; }
        /// <summary>
        /// Overwritten by the "Mode" dialog parameter in OnDialogOpened when the caller passes one.
        /// </summary>
        private string _mode = "MultiSelect";

        #region Constructor
        public EquipmentListDialogViewModel(IEquipmentService equipmentService)
            : base(equipmentService)
        { 
            SelectionChangedCommand = new DelegateCommand<object>(OnSelectionChanged);
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Fetches only when the list is empty, so an already filled list is not refetched. Items
        /// whose EquipmentID appears in _filterList get IsSelected set; no item is unticked here.
        /// </summary>
        protected sealed override void OnLoad()
        {
            if (_entityList.Count == 0)
            {
                GetEntitiesByName();
            }

            foreach (Equipment equipment in _entityList)
            {
                if (_filterList != null && _filterList.Any(f => f.EquipmentID == equipment.EquipmentID)) equipment.IsSelected = true;
            }
        }

        #endregion

        #region Selection method
        /// <summary>
        /// Ignored outside "SelectOne" mode. There, a selection closes the dialog at once: OK with
        /// the item under "SelectedEquipment", or None when the parameter is null.
        /// </summary>
        private void OnSelectionChanged(Object parameter)
        {
            if (_mode.Equals("SelectOne"))
            {

                ButtonResult result = ButtonResult.None;

                if (parameter != null)
                {
                    result = ButtonResult.OK;
                }

                IDialogParameters p = new DialogParameters();
                p.Add("SelectedEquipment", parameter);

                RaiseRequestClose(new DialogResult(result, p));
            }
        }
        #endregion

        #region Search method
        public void GetEntitiesByName()
        {
            EntityList = new ObservableCollection<Equipment>(
                _service.GetEquipments("", "", 0, true)
                );
            // Shown count; for example, 12 rows gives "(12)".
            NumberOfRows = "(" + _entityList.Count.ToString() + ")";
        }
        #endregion

        #region Override For Dialog
        /// <summary>
        /// For "true", returns the ticked items under "SelectedEquipments", after clearing
        /// IsSelected and setting Action to Delete on each. These are the same objects as in
        /// EntityList, so the list loses its ticks too. "false" gives Cancel with empty parameters;
        /// any other value gives None.
        /// </summary>
        protected sealed override void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            ObservableCollection<Equipment> selectedEquipment = null;
            IDialogParameters p = new DialogParameters();

            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
                selectedEquipment = new ObservableCollection<Equipment>(EntityList.Where(eq => eq.IsSelected));
                selectedEquipment.ToList().ForEach((s) => { s.IsSelected = false; s.Action = ListAction.Delete; });

                p.Add("SelectedEquipments", selectedEquipment);
            }
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            RaiseRequestClose(new DialogResult(result, p));
        }

        public sealed override void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("message");
            // Equipment passed here is pre-ticked in OnLoad by matching EquipmentID.
            _filterList = parameters.GetValue<List<Equipment>>("Filters");
            // A missing "Mode" keeps the default.
            _mode = parameters.GetValue<string>("Mode") ?? _mode;

            if (_mode.Equals("SelectOne"))
                IsMultiSelect = false;
            else
                IsMultiSelect = true;
        }

        #endregion
    }
}
