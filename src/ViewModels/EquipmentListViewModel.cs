/*
 * Runs a filterable equipment list screen. The code, name, status and deleted-flag properties feed
 * GetEntitiesByName, which reloads the list from the equipment service and chooses a row to
 * select. Loading and selection changes navigate the "EquipmentDetails" region with the selected
 * EquipmentID and this instance's identity hash code. Opening or creating an item goes through a
 * managed "EquipmentDetailsDialog", and an OK result is merged into the current list instead of
 * reloading it. Deletion asks for confirmation, deletes every flagged row, reloads and moves the
 * selection back one row.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Module.Production.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;




namespace BELTATRO.Module.Production.ViewModels
{
    public class EquipmentListViewModel : ListViewModelBase<Equipment, IEquipmentService>
    {
        private IDialogService  _dialogService;
        /// <summary>
        /// Handle of the last managed dialog; OnSelectItem and OnNew overwrite it and pass it
        /// straight to Activate.
        /// </summary>
        WindowToken  _token;

        #region Properties
        /// <summary>
        /// Sent as the last filter argument to GetEquipments, so every reload uses its current
        /// value.
        /// </summary>
        private bool  _chkDelete;
        public bool ChkDelete
        {
            get { return _chkDelete; }
            set { SetProperty(ref _chkDelete, value); }
        }

        private string  _equipmentCode;
        public string EquipmentCode
        {
            get { return _equipmentCode; }
            set { SetProperty(ref _equipmentCode, value); }
        }

        private string  _equipmentName;
        public string EquipmentName
        {
            get { return _equipmentName; }
            set { SetProperty(ref _equipmentName, value); }
        }

        /// <summary>
        /// Code table injected through the constructor and exposed for binding; the filter itself
        /// reads EquipmentStatus, not this.
        /// </summary>
        private BELTATRO.Core.Codes.EquipmentStatusCodes _equipmentStatusCodes;
        public BELTATRO.Core.Codes.EquipmentStatusCodes EquipmentStatusCodes
        {
            get { return _equipmentStatusCodes; }
            set { SetProperty(ref _equipmentStatusCodes, value); }
        }

        /// <summary>
        /// Selected status filter; when null, GetEntitiesByName passes a null CodeID to the
        /// service.
        /// </summary>
        private Code  _equipmentStatus;
        public Code EquipmentStatus
        {
            get { return _equipmentStatus; }
            set { SetProperty(ref _equipmentStatus, value); }
        }
        #endregion
        #region Commands
        public DelegateCommand  SearchDataCommand { get; private set; }
        /// <summary>
        /// The command parameter must be the status ComboBox itself, because the handlers cast it
        /// without a type check.
        /// </summary>
        public DelegateCommand<object>  EquipmentStatusRefreshCommand { get; private set; }
        public DelegateCommand<object> AllRefreshCommand { get; private set; }
        #endregion
        //Constructor
        #region Constructors
        public EquipmentListViewModel(IEventAggregator  eventAggregator, IEquipmentService equipmentService,
                                      IRegionManager  regionManager, ILoginUser  loginUser,IDialogService dialogService, EquipmentStatusCodes equipmentStatusCodes) : 
                                      base(eventAggregator, equipmentService, regionManager, loginUser)
        {
            _dialogService = dialogService;
            // Updates announced through EquipmentUpdatedEvent are handled by OnUpdate.
            eventAggregator.GetEvent<EquipmentUpdatedEvent>().Subscribe(OnUpdate);         
            _title = (string)System.Windows.Application.Current.Resources["Title.Equipment"];
            _equipmentStatusCodes = equipmentStatusCodes;         
            //Commands
            SearchDataCommand = new DelegateCommand(OnSearchDataChanged);
            EquipmentStatusRefreshCommand = new DelegateCommand<object>(OnEquipmentStatusRefresh);
            AllRefreshCommand = new DelegateCommand<object>(OnAllRefresh);
        }
        #endregion
        #region Overriden Methods
        /// <summary>
        /// The setup runs only while the list is empty, so a later load with rows present neither
        /// registers the view again nor navigates. An empty result sends EntityCount 0 with no
        /// EquipmentID. Otherwise it sends EntityCount 1 and the id of the row GetEntitiesByName
        /// selected.
        /// </summary>
        protected sealed override void OnLoad()
        {
            if (_entityList.Count == 0)
            {
                _regionManager.RegisterViewWithRegion("EquipmentDetails", typeof(EquipmentDetails));

                GetEntitiesByName();

                var parameters = new NavigationParameters();
                parameters.Add("Command", "Show");
                if (_entityList.Count == 0)                
                    parameters.Add("EntityCount", 0);
                else
                {
                    parameters.Add("EquipmentID", _selectedEntity.EquipmentID);
                    parameters.Add("EntityCount", 1);
                }
                // RuntimeHelpers.GetHashCode is identity based and ignores any override, so it
                // tags this particular view model instance.
                parameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));
                _regionManager.RequestNavigate("EquipmentDetails", "EquipmentDetails", selectionNavigationCallback, parameters);
            }
        }

        //For search criteria, if one of search criteria changed, call this to list information
        private void OnSearchDataChanged()
        {
            GetEntitiesByName();
        }

        /// <summary>
        /// SelectionChanged handler; it ignores sender and args and just reloads with the current
        /// filters.
        /// </summary>
        public void  OnEquipmentStatusChanged(object sender, SelectionChangedEventArgs e)
        {
            GetEntitiesByName();
        }
        public void OnEquipmentStatusRefresh(object parameterCbo)
        {
            // Clearing the combo box's selection happens before the reload.
            System.Windows.Controls.ComboBox cbo = (System.Windows.Controls.ComboBox)parameterCbo;            
            cbo.SelectedItem = null;
            GetEntitiesByName();
        }

        /// <summary>
        /// Navigation happens only when a row is selected and _status is empty. A non-empty _status
        /// suppresses exactly one navigation and is then reset to "", so the next selection change
        /// navigates again.
        /// </summary>
        protected sealed override void OnSelectionChanged()
        {
            if(_selectedEntity != null && _status == "" )
            {
                var parameters = new NavigationParameters();
                parameters.Add("Command", "Show");                
                parameters.Add("EntityCount", 1);
                parameters.Add("EquipmentID", _selectedEntity.EquipmentID);
                parameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));
                _regionManager.RequestNavigate("EquipmentDetails", "EquipmentDetails", selectionNavigationCallback, parameters);
            }

            if(_status != "")
                _status = "";
        }

        /// <summary>
        /// Expects a selected entity, because its EquipmentID is read without a null check. The
        /// dialog opens in ShowSingleItem mode for that id.
        /// </summary>
        protected sealed override void OnSelectItem()
        {
            DialogParameters  parameters = new DialogParameters ();
            parameters.Add("EquipmentID", _selectedEntity.EquipmentID);
            parameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));
            parameters.Add("mode", Mode.ShowSingleItem);
            _token = _dialogService.ShowManaged("EquipmentDetailsDialog", parameters, (r) =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters resultParameters = r.Parameters;

                    // With a freshly created empty list the loop below finds no match and nothing
                    // changes.
                    if (EntityList == null) EntityList = new  ObservableCollection<Equipment>();

                    Equipment selectedItem = resultParameters.GetValue<Equipment>("Equipment");
                    // On OK, the listed fields are copied onto the matching instance already in
                    // the list. Bindings on that object refresh in place and the selection is
                    // kept. Fields not listed here are left as they were.
                    foreach(Equipment  entity in EntityList)
                    {
                        if(entity.EquipmentID == selectedItem.EquipmentID)
                        {
                            entity.EquipmentCode = selectedItem.EquipmentCode;
                            entity.EquipmentName = selectedItem.EquipmentName;
                            entity.EquipmentDescription = selectedItem.EquipmentDescription;
                            entity.Manufacturer = selectedItem.Manufacturer;
                            entity.Model = selectedItem.Model;
                            entity.AcquisitionDate = selectedItem.AcquisitionDate;                            
                            entity.Width = selectedItem.Width;
                            entity.Height = selectedItem.Height;
                            entity.Depth = selectedItem.Depth;
                            entity.SizeUOM = selectedItem.SizeUOM;
                            entity.Weight = selectedItem.Weight;
                            entity.WeightUOM = selectedItem.WeightUOM;
                            entity.IPAddress = selectedItem.IPAddress;
                        }
                    }                   
                }                
            }, "CustomDialogWindow");
            // Brings the managed dialog identified by the returned token to the front.
            CustomDialogServiceExtension.Activate(_dialogService, _token);  
        }

        /// <summary>
        /// The dialog opens in New mode, so no EquipmentID is passed.
        /// </summary>
        protected sealed override void OnNew()
        {
            DialogParameters  parameters = new DialogParameters ();
            parameters.Add("mode", Mode.New);
            parameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));
            _token = _dialogService.ShowManaged("EquipmentDetailsDialog", parameters, (r) =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters resultParameters = r.Parameters;
                    if (EntityList == null) EntityList = new ObservableCollection<Equipment>();

                    Equipment entity = resultParameters.GetValue<Equipment>("Equipment");
                    // A newly created item is put at the top of the list without reloading, so it
                    // appears even if it does not match the current filters; the reload after its
                    // saved event may have listed it already.
                    if (!EntityList.Any(e => e.EquipmentID == entity.EquipmentID))
                        EntityList.Insert(0, entity);
                }
            }, "CustomDialogWindow");
            CustomDialogServiceExtension.Activate(_dialogService, _token);            
        }

        protected sealed override void OnDelete()
        {
            // With an empty list nothing is selected and there is nothing to delete.
            if (_selectedEntity == null) return;
            bool result = true;
            var parameters = new DialogParameters();
            string message = string.Format((string)System.Windows.Application.Current.Resources["Question.DeletionConfirmation"], _selectedEntity.EquipmentName);
            parameters.Add("Message", message);
            // The callback sets result before the method continues; only Yes goes on with
            // deletion, No or closing the dialog cancels.
            _dialogService.ShowDialog("ConfirmationDialog", parameters, (r) =>
            {
                if (r.Result != ButtonResult.Yes) result = false;
            });

            if (!result) return;

            // IsEditable is turned off, then the details region is told to show the entity being
            // deleted.
            IsEditable = false;
            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("Command", "Show");
            navigationParameters.Add("EquipmentID", _selectedEntity.EquipmentID);
            navigationParameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));
            _regionManager.RequestNavigate("EquipmentDetails", "EquipmentDetails", selectionNavigationCallback, navigationParameters);

            // The index is computed before the reload. For example, with 5 rows and index 2
            // selected it becomes 1. Index 0 stays 0. A single row gives -1, so nothing is
            // selected afterwards. An entity not in the list gives -1, which turns into -2 and
            // then null below.
            int selectedIndex = _entityList.IndexOf(_selectedEntity);
            if (_entityList.Count == 1) selectedIndex = -1;
            else if(_entityList.Count > 1 && selectedIndex != 0) selectedIndex -= 1;
             
            // Every entity whose IsSelected is true is deleted, whether or not it is the current
            // selection. If none is flagged, nothing is deleted but the list still reloads.
            foreach (Equipment entity in _entityList)
            {
                if (entity.IsSelected)
                {
                    _service.DeleteEquipment(entity.EquipmentID, _loginUser);
                }
            }
            GetEntitiesByName();
            // The bounds check guards against the reloaded list being shorter. This assignment
            // overrides whatever row GetEntitiesByName selected.
            SelectedEntity = (selectedIndex >= 0 && selectedIndex < _entityList.Count) ? _entityList[selectedIndex] : null;
        }

        /// <summary>
        /// Clears the status combo box, code and name, but not ChkDelete, before reloading.
        /// IsChanged is reset afterwards.
        /// </summary>
        private void OnAllRefresh(object parameterCbo)
        {
            System.Windows.Controls.ComboBox cbo = (System.Windows.Controls.ComboBox)parameterCbo;
            cbo.SelectedItem = null;
            EquipmentCode = "";
            EquipmentName = "";
            GetEntitiesByName();
            IsChanged = false;
        }

        protected sealed override void GetEntitiesByName()
        {
            // Each call replaces the whole collection with new objects from the service. Earlier
            // entity instances are no longer in the list.
            EntityList = new  ObservableCollection<Equipment>(_service.GetEquipments(EquipmentCode, EquipmentName, EquipmentStatus?.CodeID, ChkDelete));
            // For example, 12 rows give "(12)".
            NumberOfRows = "(" + _entityList.Count.ToString() + ")";
            // A row is picked only when rows exist and either nothing is selected or the selection
            // differs from _previousEntity. When _updatedID is 0 the first row is picked.
            // Otherwise the row with that id is picked, or null if it is gone. The id is then
            // cleared so it applies to one reload only; for example, _updatedID 42 selects the row
            // with id 42 once.
            if (_entityList.Count >= 1 && (_selectedEntity ==  null || _selectedEntity != _previousEntity))
                if (_updatedID == 0)
                {
                    SelectedEntity = EntityList[0];
                }
                else
                {
                    SelectedEntity = _entityList.Where(x => x.EquipmentID == _updatedID).FirstOrDefault();
                    _updatedID = 0;
                }
        }

        /// <summary>
        /// Routed event handler that reloads with the current filters, including ChkDelete.
        /// </summary>
        public void OnChecked(object sender,  RoutedEventArgs e)
        {
            GetEntitiesByName();
        }
        #endregion        
    }
}
