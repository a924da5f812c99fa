/*
 * Backs a modal equipment detail dialog that either starts a blank record or shows a stored one,
 * then saves or discards it through IEquipmentService. OnDialogOpened reads the opener's
 * parameters into fields. LoadedCommand later runs OnLoad, which builds the two filtered unit
 * lists and picks the entity by mode. OnSave and OnCancel, overriding the base class, insert,
 * update or reload the entity and announce the outcome through EquipmentUpdatedEvent, tagged with
 * the opener's hash code. CloseDialog ends the dialog and hands the current entity back to the
 * caller.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    public class EquipmentDetailsDialogViewModel : SelfEnableDetailsViewModelBase<Equipment, IEquipmentService>, IDialogAware
    {
        /// <summary>
        /// Shows the modal confirmation prompt used by ConfirmNavigationRequest and OnCancel.
        /// </summary>
        private IDialogService _dialogService;

        #region Commands
        private DelegateCommand<string> _closeDialogCommand;
        public DelegateCommand<string> CloseDialogCommand =>
                _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<string>(CloseDialog));

        /// <summary>
        /// Runs OnLoad, which needs _mode and _equipmentID to be set by OnDialogOpened first.
        /// </summary>
        public DelegateCommand LoadedCommand { get; private set; }

        #endregion

        #region Variables

        /// <summary>
        /// Set from the "mode" dialog parameter. OnLoad handles only Mode.New and
        /// Mode.ShowSingleItem; any other value leaves Entity untouched.
        /// </summary>
        private Mode _mode;
        /// <summary>
        /// Set from the "EquipmentID" dialog parameter and read only by the ShowSingleItem branch
        /// of OnLoad.
        /// </summary>
        private int _equipmentID;


        private UOMCodes _uomCodes; // Codes (with UOM as code type)
        /// <summary>
        /// Both views wrap the same _uomCodes.ListOfCodes but carry different filters, so one code
        /// list feeds two selectors.
        /// </summary>
        private ICollectionView _sizeUOMCollection;
        private ICollectionView _weightUOMCollection;

        private EquipmentStatusCodes _equipmentStatusCodes;
        #endregion

        #region Properties
        public string Message { get; set; }
        public string Title { get; set; }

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
        /// Keeps a code only when its SubCodeTypeName is exactly "Length", compared
        /// case-sensitively. Codes with no SubCodeTypeName are dropped.
        /// </summary>
        private bool SizeUOMFilter(object code)
        {
            Code myCode = code as Code;

            if (myCode.SubCodeTypeName != null && myCode.SubCodeTypeName.Equals("Length"))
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

            if (myCode.SubCodeTypeName != null && myCode.SubCodeTypeName.Equals("Weight"))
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
        /// Hands true to continuationCallback unless the user declines the prompt or a Save command
        /// meets a true ValidateProperties result. Prism's ShowDialog is modal, so the lambda has
        /// already set result before continuationCallback runs.
        /// </summary>
        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            bool result = true;
            string newCommand = navigationContext.Parameters.GetValue<string>("Command");
            // Unsaved edits combined with any command other than Save trigger a prompt. Example:
            // IsChanged is true and Command is "Show", so the prompt appears; any answer but Yes
            // blocks the navigation.
            if (IsChanged && !newCommand.Equals("Save"))
            {
                IDialogParameters cdParams = new DialogParameters();
                cdParams.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);
                _dialogService.ShowDialog("ConfirmationDialog", cdParams, r => {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            else if(newCommand.Equals("Save"))
            {
                // For Save, the navigation is refused when ValidateProperties returns true.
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
        /// Stores the injected code sets only; the filtered views are built later, in OnLoad.
        /// </summary>
        public EquipmentDetailsDialogViewModel(IEquipmentService equipmentService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService, UOMCodes uomCodes, EquipmentStatusCodes equipmentStatusCodes)
            : base(equipmentService, loginUser, ea)
        {
            _dialogService = dialogService;
            LoadedCommand = new DelegateCommand(OnLoad);

            _uomCodes = uomCodes;
            _equipmentStatusCodes = equipmentStatusCodes;
            Title = (string)Application.Current.Resources["Title.Equipment"];
        }

        #endregion

        protected void OnLoad()
        {
            // Recreated on every load, so each run gets fresh views with their filters attached.
            SizeUOMCollection = new CollectionViewSource { Source = _uomCodes.ListOfCodes }.View;
            SizeUOMCollection.Filter = new Predicate<object>(SizeUOMFilter);

            WeightUOMCollection = new CollectionViewSource { Source = _uomCodes.ListOfCodes }.View;
            WeightUOMCollection.Filter = new Predicate<object>(WeightUOMFilter);
            // The switch below sets IsChanged again for each mode it handles.
            IsChanged = false;  // ComboBox 초기화에서 이벤트(IsChanged를 true로 변경) 발생

            switch (_mode)
            {
                case Mode.New:

                    // A new record gets today's AcquisitionDate. IsChanged is set true, so
                    // OnCancel asks before discarding it.
                    Entity = new Equipment();
                    Entity.AcquisitionDate = DateTime.Today;

                    IsReadOnly = false;
                    IsChanged = true;
                    break;
                case Mode.ShowSingleItem:
                    // Loads the stored row and attaches the base class's
                    // _propertyChangedEventHandler. It then opens the record read-only, with its
                    // Action reset by SetInitialization.
                    Entity = _entityService.GetEquipmentByID(_equipmentID);
                    Entity.setEventHandler(_propertyChangedEventHandler);

                    Nothing = false;
                    IsReadOnly = true;
                    IsChanged = false;
                    SetInitialization();
                    break;
            }

        }

        #region Override Methods

        /// <summary>
        /// Stops on any validation error. EquipmentID 0 means the record is not stored yet, so it
        /// is inserted and the returned ID is copied back. An insert returning 0 leaves the form
        /// editable and publishes nothing. Otherwise the row is updated. Both success paths lock
        /// the form, clear IsChanged and publish "NEW" or "Update" with the ID and _hashcode.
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

            // Reached on every path past validation, including an insert that returned 0.
            Nothing = false;
        }

        /// <summary>
        /// Prompts when IsChanged is set or the entity carries a pending Insert, Update or Delete
        /// action. Any answer but Yes keeps everything as it is.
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
                // A never-saved record has nothing to reload, so only a "CANCEL" event with ID 0
                // is published.
                if (Entity.EquipmentID == 0)
                {
                    _eventAggregator.GetEvent<EquipmentUpdatedEvent>().Publish(
                        new EventArgsStrInt("CANCEL", 0, _hashcode)
                        );
                }
                else
                {
                    // Rereads the stored row, discarding local edits, and returns the form to
                    // read-only.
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
        /// Clears the pending list action and flags the freshly loaded entity as initialized.
        /// </summary>
        private void SetInitialization()
        {
            Entity.Action = ListAction.None;
            Entity.IsInitialized = true;
        }

        #endregion

        #region For Dialog
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Maps "true" to OK and "false" to Cancel, ignoring case; null or any other text gives
        /// None. The current entity is returned under "Equipment" whatever the result, so "False"
        /// still hands it back, with Cancel.
        /// </summary>
        protected virtual void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;

            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
            }
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            IDialogParameters p = new DialogParameters();
            p.Add("Equipment", _entity);

            RaiseRequestClose(new DialogResult(result, p));
        }

        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        /// <summary>
        /// No veto: the dialog may always close.
        /// </summary>
        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {
        }

        /// <summary>
        /// Prism calls this before the dialog is shown, so _mode, _equipmentID and _hashcode are in
        /// place when OnLoad and the save and cancel events use them.
        /// </summary>
        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("message");
            _mode = parameters.GetValue<Mode>("mode");
            _equipmentID = parameters.GetValue<int>("EquipmentID");
            _hashcode = parameters.GetValue<int>("HashCode");
        }

        #endregion

        #endregion

    }
}
