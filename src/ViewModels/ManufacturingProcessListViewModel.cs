/*
 * Keeps a searchable list of manufacturing processes and drives a "ManufacturingProcessDetails"
 * region by navigating to it with a "Command" parameter of Show, New, Edit or Save.
 * GetEntitiesByName is the single reload path: it refreshes the process code type, replaces
 * EntityList from the service using the search text and the delete checkbox, and picks a
 * selection. Each navigation also carries the code type and this instance's hash code. Selection
 * changes, cancel and delete all navigate with "Show", and only OnEdit navigates without a
 * callback.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Module.Production.Views;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ManufacturingProcessListViewModel : ListBoxViewModelBase<ManufacturingProcess, IManufacturingProcessService>
    {
        private readonly IDialogService _dialogService;
        private readonly ICodeService _codeService;

        /// <summary>
        /// Looked up by the name "ProcessAttribute" on every reload, so any navigation made before
        /// the first GetEntitiesByName call passes its default value.
        /// </summary>
        private CodeType _codeType;

        /// <summary>
        /// Sent as the second argument of GetManufacturingProcesses, so toggling it changes which
        /// rows the service returns once OnChecked reloads the list.
        /// </summary>
        private bool _chkDelete;
        public bool ChkDelete
        {
            get { return _chkDelete; }
            set { SetProperty(ref _chkDelete, value); }
        }

        public ManufacturingProcessListViewModel(IEventAggregator eventAggregator, IManufacturingProcessService manufacturingProcessService,
                                                 IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService, ICodeService codeService) :
                                                 base(eventAggregator, manufacturingProcessService, regionManager, loginUser)
        {
            _dialogService = dialogService;
            _codeService = codeService;
            // OnUpdate belongs to the base class; this subscription lasts for the lifetime of the
            // view model.
            eventAggregator.GetEvent<ManufacturingProcessUpdatedEvent>().Subscribe(OnUpdate);
        }
        protected sealed override void OnLoad()
        {
            // Setup runs only while the list is empty, so a reload with rows does not register the
            // details view again.
            if (_entityList.Count == 0)
            {
                _regionManager.RegisterViewWithRegion("ManufacturingProcessDetails", typeof(ManufacturingProcessDetails));
                GetEntitiesByName();

                // When the service returns no rows, the details region is still shown with
                // EntityCount 0 and no process ID.
                if (_entityList.Count == 0)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("Command", "Show");
                    parameters.Add("EntityCount", 0);
                    parameters.Add("CodeType", _codeType);

                    // Identifies this list instance to the details view; the same value is added
                    // to every navigation in this class.
                    parameters.Add("HashCode", this.GetHashCode());

                    _regionManager.RequestNavigate("ManufacturingProcessDetails", "ManufacturingProcessDetails", selectionNavigationCallback, parameters);
                }
            }
        }
        protected sealed override void OnSearchTextChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null
                && string.Equals(e.PropertyName, "SearchText", System.StringComparison.Ordinal))
            {
                GetEntitiesByName();
            }
        }
        protected sealed override void OnSelectionChanged()
        {
            // Ignore when system sets selected item to null. It happens when list updated. 
            if (_selectedEntity != null && _status == "")
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("Command", "Show");
                parameters.Add("EntityCount", 1);
                parameters.Add("CodeType", _codeType);
                parameters.Add("ManufacturingProcessID", _selectedEntity.ManufacturingProcessID);

                parameters.Add("HashCode", this.GetHashCode());

                _regionManager.RequestNavigate("ManufacturingProcessDetails", "ManufacturingProcessDetails", selectionNavigationCallback, parameters);
            }

            // A non-empty _status suppresses exactly one selection navigation and is then cleared,
            // so the next real selection change navigates again.
            if (_status != "") _status = "";
        }
        protected sealed override void OnEdit()
        {
            if (_selectedEntity != null)
            {
                IsEditable = true;

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("Command", "Edit");
                parameters.Add("CodeType", _codeType);
                parameters.Add("ManufacturingProcessID", _selectedEntity.ManufacturingProcessID);

                parameters.Add("HashCode", this.GetHashCode());

                _regionManager.RequestNavigate("ManufacturingProcessDetails", "ManufacturingProcessDetails", parameters);
            }
        }
        protected sealed override void OnSave()
        {
            IsEditable = false; // To avoid join list view IsEnabled

            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("Command", "Save");
            parameters.Add("CodeType", _codeType);

            parameters.Add("HashCode", this.GetHashCode());

            _regionManager.RequestNavigate("ManufacturingProcessDetails", "ManufacturingProcessDetails", saveNavigationCallback, parameters);
        }
        protected sealed override void OnCancel()
        {
            IsEditable = true; // To avoid join list view IsEnabled

            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("Command", "Show");

            // With an empty list there is no entity to reshow, so only EntityCount 0 is sent.
            if (_entityList.Count == 0)
                parameters.Add("EntityCount", 0);
            else
            {
                if (_previousEntity != null)
                {
                    // This workaround is for re-position focus after cancel creating
                    if (_selectedEntity == null)
                        _selectedEntity = _previousEntity;
                }
                parameters.Add("EntityCount", 1);
                // After a cancelled New, _selectedEntity has been restored from _previousEntity
                // above, so this reads the entity that was selected before New.
                parameters.Add("ManufacturingProcessID", _selectedEntity.ManufacturingProcessID);
            }

            parameters.Add("CodeType", _codeType);

            parameters.Add("HashCode", this.GetHashCode());

            _regionManager.RequestNavigate("ManufacturingProcessDetails", "ManufacturingProcessDetails", selectionNavigationCallback, parameters);

        }
        protected sealed override void OnNew()
        {
            _previousEntity = _selectedEntity; // In case of cancel for re-position focus

            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("Command", "New");
            parameters.Add("CodeType", _codeType); // parameter for "new" ProcessAttribute

            parameters.Add("HashCode", this.GetHashCode());

            _regionManager.RequestNavigate("ManufacturingProcessDetails", "ManufacturingProcessDetails", newNavigationCallback, parameters);
        }
        protected sealed override void OnDelete()
        {
            // With an empty list nothing is selected and there is nothing to delete.
            if (_selectedEntity == null) return;

            // ShowDialog is modal in Prism, so the callback has already run and set result before
            // it is checked below.
            bool result = true;

            IDialogParameters confirmationParameters = new DialogParameters();
            string message = string.Format((string)System.Windows.Application.Current.Resources["Question.DeletionConfirmation"], _selectedEntity.ManufacturingProcessName);
            confirmationParameters.Add("Message", message);
            _dialogService.ShowDialog("ConfirmationDialog", confirmationParameters, r =>
            {
                if (r.Result != ButtonResult.Yes)
                    result = false;
            });

            if (!result)
                return;

            IsEditable = false;  // To avoid join list view IsEnabled

            // First, navigate to show previous view(ShowNothing)
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("Command", "Show");
            parameters.Add("CodeType", _codeType);
            parameters.Add("ManufacturingProcessID", _selectedEntity.ManufacturingProcessID);

            parameters.Add("HashCode", this.GetHashCode());

            _regionManager.RequestNavigate("ManufacturingProcessDetails", "ManufacturingProcessDetails", selectionNavigationCallback, parameters);


            // The index is taken before deletion and moved back by one so it stays valid
            // afterwards: with 3 rows and index 2 it becomes 1; with index 0 it stays 0 and lands
            // on the former second row; with a single row it becomes -1 and nothing is selected.
            int index = _entityList.IndexOf(_selectedEntity);
            if (_entityList.Count == 1)
                index = -1;
            else if (_entityList.Count > 1 && index != 0)
                index = index - 1;

            // The deleted row disappears only because GetEntitiesByName reloads EntityList from
            // the service right after.
            _service.DeleteManufacturingProcess(_selectedEntity.ManufacturingProcessID, _loginUser);
            GetEntitiesByName();

            if (index >= 0)
                SelectedEntity = _entityList[index];
            else
                SelectedEntity = null;
        }
        protected sealed override void OnRefresh()
        {
            GetEntitiesByName();
            // A refresh discards local state, so the pending-change flag is cleared after the
            // reload.
            IsChanged = false;
        }
        protected sealed override void GetEntitiesByName()
        {
            _codeType = _codeService.GetCodeTypeByName("ProcessAttribute");

            // A new collection replaces the old one on every call, so earlier references to the
            // list's items no longer belong to EntityList.
            EntityList = new System.Collections.ObjectModel.ObservableCollection<ManufacturingProcess>(_service.GetManufacturingProcesses(_searchText, ChkDelete));
            // Row count text is wrapped in parentheses, for example 5 rows gives "(5)".
            NumberOfRows = "(" + _entityList.Count.ToString() + ")";

            // A selection is chosen only when rows exist and nothing is selected or the selection
            // differs from _previousEntity; otherwise the current selection is kept.
            if (_entityList.Count >= 1 && (_selectedEntity == null || _selectedEntity != _previousEntity))
                if (_updatedID == 0)
                    SelectedEntity = _entityList[0];
                else
                {
                    // Selects the row whose ID matches _updatedID, or null if the reloaded list
                    // has no such row; the ID is then reset so later reloads fall back to the
                    // first row.
                    SelectedEntity = _entityList.Where(x => x.ManufacturingProcessID == _updatedID).FirstOrDefault<ManufacturingProcess>();
                    _updatedID = 0;
                }
        }

        public void OnChecked(object sender, RoutedEventArgs e)
        {
            GetEntitiesByName();
        }
    }
}
