/*
 * Drives an equipment detail pane inside a Prism region. Each navigation carries a "Command"
 * parameter that switches the pane between new, view, edit and save states.
 * ConfirmNavigationRequest runs first and may block the navigation. OnNavigatedTo then acts on the
 * command: it loads, unlocks or persists the entity through IEquipmentService and publishes
 * EquipmentUpdatedEvent after a save. OnSave and OnCancel provide the same save and discard logic
 * through the base class's hooks. The size and weight unit lists are filtered views over one
 * shared code list, built in the constructor.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    public class EquipmentDetailsViewModel : SelfEnableDetailsViewModelBase<Equipment, IEquipmentService>, INavigationAware, IConfirmNavigationRequest
    {
        /// <summary>
        /// Shows the confirmation prompt for ConfirmNavigationRequest and OnCancel.
        /// </summary>
        private IDialogService _dialogService;

        #region Variables

        private UOMCodes _uomCodes; // Codes (with UOM as code type)
        /// <summary>
        /// Both views share _uomCodes.ListOfCodes; only their filters differ.
        /// </summary>
        private ICollectionView _sizeUOMCollection;
        private ICollectionView _weightUOMCollection;

        private EquipmentStatusCodes _equipmentStatusCodes;
        #endregion

        #region Properties
        public UOMCodes UOMs
        {
            get { return _uomCodes; }
            set { SetProperty(ref _uomCodes, value); }
        }

        public ICollectionView SizeUOMCollection
        {
            get { return _sizeUOMCollection; }
            set { SetProperty(ref _sizeUOMCollection, value); }
        }

        /// <summary>
        /// Keeps a code whose SubCodeType has the CodeTypeName "Length", compared case-sensitively.
        /// Codes without a SubCodeType are dropped.
        /// </summary>
        private bool SizeUOMFilter(object code)
        {
            Code myCode = code as Code;

            if (myCode.SubCodeType != null && myCode.SubCodeType.CodeTypeName.Equals("Length"))
                return true;
            else
                return false;
        }

        public ICollectionView WeightUOMCollection
        {
            get { return _weightUOMCollection; }
            set { SetProperty(ref _weightUOMCollection, value); }
        }

        /// <summary>
        /// Same test as SizeUOMFilter, matching "Weight" instead.
        /// </summary>
        private bool WeightUOMFilter(object code)
        {
            Code myCode = code as Code;

            if (myCode.SubCodeType != null && myCode.SubCodeType.CodeTypeName.Equals("Weight"))
                return true;
            else
                return false;
        }
        public EquipmentStatusCodes EquipmentStatuses
        {
            get { return _equipmentStatusCodes; }
            set { SetProperty(ref _equipmentStatusCodes, value); }
        }

        #endregion

        #region Methods

        #region Confirmation Navigation Request

        /// <summary>
        /// Prism consults this before navigating, so it can stop a command before OnNavigatedTo
        /// sees it. Unsaved changes plus any other command bring up a prompt, and any answer but
        /// Yes blocks. For Save, a true ValidateProperties result blocks, so the Save branch of
        /// OnNavigatedTo runs only after that call returned false. The modal ShowDialog sets result
        /// before continuationCallback runs.
        /// </summary>
        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            bool result = true;
            string newCommand = navigationContext.Parameters.GetValue<string>("Command");
            if (IsChanged && !newCommand.Equals("Save"))
            {
                IDialogParameters cdParams = new DialogParameters();
                cdParams.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);
                _dialogService.ShowDialog("ConfirmationDialog", cdParams, r => {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            else if (newCommand.Equals("Save"))
            {
                if (_entity.ValidateProperties())
                {
                    result = false;
                }
            }

            continuationCallback(result);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Builds both filtered unit views once per instance, from the injected UOM codes.
        /// </summary>
        public EquipmentDetailsViewModel(IEquipmentService equipmentService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService, 
            UOMCodes uomCodes, EquipmentStatusCodes equipmentStatusCodes)
            : base(equipmentService, loginUser, ea)
        {
            _dialogService = dialogService;
            _uomCodes = uomCodes;
            _sizeUOMCollection = new CollectionViewSource { Source = _uomCodes.ListOfCodes }.View;
            _sizeUOMCollection.Filter = new Predicate<object>(SizeUOMFilter);

            _weightUOMCollection = new CollectionViewSource { Source = _uomCodes.ListOfCodes }.View;
            _weightUOMCollection.Filter = new Predicate<object>(WeightUOMFilter);

            _equipmentStatusCodes = equipmentStatusCodes;
        }
        #endregion

        #region Load and Navigate
        /// <summary>
        /// Reads "Command" and "HashCode" from the navigation parameters. Any command other than
        /// the four handled leaves the state unchanged. The hash code is passed through into the
        /// published event.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            string command = navigationContext.Parameters.GetValue<string>("Command");
            int hashcode = navigationContext.Parameters.GetValue<int>("HashCode");

            int searchedID;

            switch (command)
            {
                // Blank, editable record with the property-changed handler attached. IsChanged
                // starts false.
                case "New":
                    IsReadOnly = false;
                    IsEnabled = true;

                    Entity = new Equipment();
                    Entity.setEventHandler(_propertyChangedEventHandler);
                    IsChanged = false;
                    break;

                case "Show":
                    // An EntityCount of 0 sets Nothing and leaves the previous Entity in place.
                    // Otherwise the row for "EquipmentID" is loaded. Either way the pane ends
                    // read-only and disabled.
                    if (navigationContext.Parameters.GetValue<int>("EntityCount") == 0)
                        Nothing = true;
                    else
                    {
                        searchedID = navigationContext.Parameters.GetValue<int>("EquipmentID");
                        Entity = _entityService.GetEquipmentByID(searchedID);
                        Entity.setEventHandler(_propertyChangedEventHandler);

                        Nothing = false;
                    }
                    IsReadOnly = true;
                    IsEnabled = false;
                    IsChanged = false;
                    break;

                // Keeps the current Entity and only unlocks it for editing.
                case "Edit":
                    IsReadOnly = false;
                    IsEnabled = true;
                    IsChanged = false;
                    break;

                // Same insert-or-update logic as OnSave, but validation for this command happens
                // in ConfirmNavigationRequest, and the event carries this navigation's hash code
                // rather than _hashcode. EquipmentID 0 inserts; an insert returning 0 leaves the
                // pane editable and publishes nothing.
                case "Save":
                    if (_entity.EquipmentID == 0)
                    {
                        int equipmentID = _entityService.InsertEquipment(_entity, _loginUser);

                        if (equipmentID != 0)
                        {
                            _entity.EquipmentID = equipmentID;

                            IsReadOnly = true;
                            IsEnabled = false;
                            IsChanged = false;

                            // Distribute event to notify Insert or Update
                            _eventAggregator.GetEvent<EquipmentUpdatedEvent>().Publish(
                                new EventArgsStrInt("NEW", equipmentID, hashcode)
                                );
                        }
                    }
                    else
                    {
                        _entityService.UpdateEquipment(_entity, _loginUser);

                        IsReadOnly = true;
                        IsEnabled = false;
                        IsChanged = false;
                        // Distribute event to notify Insert or Update
                        _eventAggregator.GetEvent<EquipmentUpdatedEvent>().Publish(
                            new EventArgsStrInt("Update", _entity.EquipmentID, hashcode)
                            );
                    }

                    Nothing = false;
                    break;
            }
        }

        #endregion

        #region Save and Cancel

        /// <summary>
        /// Validates first and stops on errors. EquipmentID 0 inserts and copies the returned ID
        /// back, publishing "NEW" only when that ID is nonzero. Otherwise it updates and publishes
        /// "Update". The event uses _hashcode from the base class, and unlike the Save command this
        /// path leaves IsEnabled unchanged.
        /// </summary>
        protected sealed override void OnSave()
        {
            _entity.ValidateProperties();
            if (_entity.HasErrors) return;

            if (_entity.EquipmentID == 0)
            {
                int equipmentID = _entityService.InsertEquipment(_entity, _loginUser);

                if (equipmentID != 0)
                {
                    _entity.EquipmentID = equipmentID;

                    IsReadOnly = true;
                    IsChanged = false;

                    // Distribute event to notify Insert or Update
                    _eventAggregator.GetEvent<EquipmentUpdatedEvent>().Publish(
                        new EventArgsStrInt("NEW", equipmentID, _hashcode)
                        );
                }
            }
            else
            {
                _entityService.UpdateEquipment(_entity, _loginUser);

                IsReadOnly = true;
                IsChanged = false;
                // Distribute event to notify Insert or Update
                _eventAggregator.GetEvent<EquipmentUpdatedEvent>().Publish(
                    new EventArgsStrInt("Update", _entity.EquipmentID, _hashcode)
                    );
            }

            // Set after both branches, even when an insert returned 0.
            Nothing = false;
        }

        /// <summary>
        /// Asks first when IsChanged is set or the entity has a pending Insert, Update or Delete
        /// action. Any answer but Yes leaves everything as it is.
        /// </summary>
        protected sealed override void OnCancel()
        {
            bool result = true;

            if (IsChanged || (Entity != null && (Entity.Action == ListAction.Insert || Entity.Action == ListAction.Update || Entity.Action == ListAction.Delete)))
            {
                IDialogParameters cdParams = new DialogParameters();
                cdParams.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);
                _dialogService.ShowDialog("ConfirmationDialog", cdParams, r => {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }

            if (result)
            {
                // A record that was never stored cannot be reloaded, so only a "CANCEL" event with
                // ID 0 goes out.
                if (Entity.EquipmentID == 0)
                {
                    _eventAggregator.GetEvent<EquipmentUpdatedEvent>().Publish(
                        new EventArgsStrInt("CANCEL", 0, _hashcode)
                        );
                }
                else
                {
                    // Rereads the stored row to throw away local edits, then returns to read-only.
                    Entity = _entityService.GetEquipmentByID(Entity.EquipmentID);
                    Entity.setEventHandler(_propertyChangedEventHandler);
                    Nothing = false;

                    IsReadOnly = true;
                    IsChanged = false;
                    SetInitialization();
                }

            }

        }

        #endregion

        #region New, Cancel, Save, Delete, Edit

        /// <summary>
        /// Resets the pending list action to None and marks the freshly loaded entity as
        /// initialized.
        /// </summary>
        private void SetInitialization()
        {
            Entity.Action = ListAction.None;
            Entity.IsInitialized = true;
        }

        #endregion

        #region INavigationAware implements
        /// <summary>
        /// These explicit implementations forward the two INavigationAware members to the base
        /// class versions.
        /// </summary>
        bool INavigationAware.IsNavigationTarget(NavigationContext navigationContext) => base.IsNavigationTarget(navigationContext);

        void INavigationAware.OnNavigatedFrom(NavigationContext navigationContext) => base.OnNavigatedFrom(navigationContext);
        #endregion

        #endregion

    }
}
