/*
 * Drives a dialog that creates or shows a single quality check point and saves it through the
 * service. The opener passes mode, ID and a hash code, and OnDialogOpened stores them.
 * LoadedCommand must then run OnLoad, which builds a new entity or fetches the stored one and
 * attaches the property handlers. OnSave inserts or updates and publishes
 * QualityCheckPointUpdatedEvent tagged with that hash code. OnCancel reloads or abandons the
 * entity after a confirmation, and CloseDialog hands the current entity back under
 * "QualityCheckPoint".
 */
using BELTATRO.Core;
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
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class QualityCheckPointDialogViewModel : SelfEnableDetailsViewModelBase<QualityCheckPoint, IQualityCheckPointService>, IDialogAware
    {
        private DelegateCommand<string> _closeDialogCommand;
        public DelegateCommand<string> CloseDialogCommand =>
                                     _closeDialogCommand ??=
                                     new DelegateCommand<string>(CloseDialog);

        public DelegateCommand LoadedCommand { get; private set; }

        public string Message { get; set; }
        public string Title { get; set; }

        private IDialogService _dialogService;

        /// <summary>
        /// Filled by OnDialogOpened and read only by OnLoad in Inquiry mode, so OnDialogOpened has
        /// to run before LoadedCommand fires for the right record to load.
        /// </summary>
        private int _qualityCheckPointID;

        /// <summary>
        /// OnLoad handles only New and Inquiry; any other mode leaves Entity as it was.
        /// </summary>
        private Mode _mode;

        private QualityResultTypeCodes _qualityResultTypeCodes;
        public QualityResultTypeCodes QualityResultTypeCodes
        {
            get => _qualityResultTypeCodes;
            set => SetProperty(ref _qualityResultTypeCodes, value);
        }

        private QualityValueTypes _qualityValueTypes;
        public QualityValueTypes QualityValueTypes
        {
            get => _qualityValueTypes;
            set => SetProperty(ref _qualityValueTypes, value);
        }


        /// <summary>
        /// Decides whether navigation may go on and reports it through continuationCallback.
        /// Unsaved changes without a "Save" command ask the user first. A "Save" command is refused
        /// when ValidateProperties returns true, the same result that makes OnSave stop.
        /// </summary>
        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            bool result = true;

            var command = navigationContext.Parameters.GetValue<string>("Command");
            // A missing "Command" parameter makes command null, which counts as no Save.
            if (IsChanged && !"Save".Equals(command))
            {
                DialogParameters parameters = new();
                parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]); //"변경된 데이터가 있는데 진행 하시겠습니까?"

                // ShowDialog blocks until the user answers, so the callback has set result before
                // continuationCallback runs below.
                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                    {
                        if (r.Result != ButtonResult.Yes)
                            result = false;
                    });
            }
            else if ("Save".Equals(command))
            {
                if (Entity.ValidateProperties())
                {
                    result = false;
                }
            }

            continuationCallback.Invoke(result);
        }

        public QualityCheckPointDialogViewModel(IQualityCheckPointService qualityCheckPointService,
                                                ILoginUser loginUser,
                                                IEventAggregator ea,
                                                IDialogService dialogService,
                                                QualityResultTypeCodes qualityResultTypeCodes,
                                                QualityValueTypes qualityValueTypes)
            : base(qualityCheckPointService, loginUser, ea)
        {
            _dialogService = dialogService;
            LoadedCommand = new DelegateCommand(OnLoad);

            _qualityResultTypeCodes = qualityResultTypeCodes;
            _qualityValueTypes = qualityValueTypes;

            Title = (string)Application.Current.Resources["Title.QualityCheckPoint"];
        }

        /// <summary>
        /// IsChanged is reset first so that only the chosen branch decides its value.
        /// </summary>
        protected void OnLoad()
        {
            IsChanged = false;

            switch (_mode)
            {
                case Mode.New:
                    Entity = new QualityCheckPoint();
                    // A new entity gets only the result-type handler, not
                    // _propertyChangedEventHandler. It starts with IsChanged true so that OnCancel
                    // asks before discarding it.
                    Entity.setEventHandler(QualityResultTypePropertyChanged);

                    IsReadOnly = false;
                    IsChanged = true;

                    break;

                case Mode.Inquiry:
                    Entity = _entityService.GetQualityCheckPointByID(_qualityCheckPointID);
                    Entity.setEventHandler(_propertyChangedEventHandler);
                    Entity.setEventHandler(QualityResultTypePropertyChanged);

                    Nothing = false;
                    IsReadOnly = true;
                    IsChanged = false;

                    // Clears the entity's Action so that OnCancel does not take a freshly loaded
                    // record for a pending insert, update or delete.
                    SetInitialization();

                    break;
            }
        }
        /// <summary>
        /// Keeps the fields consistent with the chosen result type: "SelectOne" clears both
        /// tolerances, "InputNumeric" clears the value type, and other types change nothing.
        /// </summary>
        private void QualityResultTypePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("QualityResultType"))
            {
                if (Entity.QualityResultType.CodeName.Equals("SelectOne"))
                {
                    Entity.ToleranceMax = null;
                    Entity.ToleranceMin = null;
                }
                else if (Entity.QualityResultType.CodeName.Equals("InputNumeric"))
                {
                    Entity.QualityValueType = null;
                }
            }
        }

        protected sealed override void OnSave()
        {
            // A true result from ValidateProperties stops the save before anything is written.
            if (Entity.ValidateProperties())
                return;

            // An ID of 0 means the record has never been stored, so it is inserted; any other ID
            // is updated.
            if (_entity.QualityCheckPointID == 0)
            {
                int IDreturned = _entityService.InsertQualityCheckPoint(_entity, _loginUser);

                // If the insert returns 0, the dialog stays editable and nothing is published. The
                // entity keeps ID 0, so a later save tries the insert again.
                if (IDreturned != 0)
                {
                    _entity.QualityCheckPointID = IDreturned;

                    IsReadOnly = true;
                    IsChanged = false; //it will be false anyway

                    // The event carries "NEW", the new ID and the opener's hash code received in
                    // OnDialogOpened.
                    _eventAggregator.GetEvent<QualityCheckPointUpdatedEvent>().Publish(new EventArgsStrInt("NEW", IDreturned, _hashcode));
                }
            }
            else
            {
                _entityService.UpdateQualityCheckPoint(_entity, _loginUser);

                IsReadOnly = true;
                IsChanged = false; //it will be false anyway

                _eventAggregator.GetEvent<QualityCheckPointUpdatedEvent>().Publish(new EventArgsStrInt("Update", _entity.QualityCheckPointID, _hashcode));
            }

            Nothing = false;
        }
        /// <summary>
        /// Discards edits after a confirmation. A pending Insert, Update or Delete Action counts as
        /// a change even when IsChanged is false.
        /// </summary>
        protected sealed override void OnCancel()
        {
            bool result = true;

            if (IsChanged || (Entity != null && ((Entity.Action == ListAction.Insert) ||
                                                     (Entity.Action == ListAction.Delete) ||
                                                     Entity.Action == ListAction.Update)))
            {
                DialogParameters parameters = new();
                parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);//"변경된 데이터가 있는데 진행 하시겠습니까?"

                // Modal; any answer but Yes sets result false and keeps the edits.
                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }

            if (result)
            {
                // A record that was never saved has nothing to reload, so only a "CANCEL" event
                // with ID 0 goes out and the entity stays as it is.
                if (Entity.QualityCheckPointID == 0)//For QualityCheckPointDialog
                {
                    _eventAggregator.GetEvent<QualityCheckPointUpdatedEvent>().Publish(new EventArgsStrInt("CANCEL", 0, _hashcode));

                    return;
                }

                // Re-reading by ID drops all edits. The new object needs both handlers attached
                // again, as in OnLoad's Inquiry branch.
                Entity = _entityService.GetQualityCheckPointByID(Entity.QualityCheckPointID);
                Entity.setEventHandler(_propertyChangedEventHandler);
                Entity.setEventHandler(QualityResultTypePropertyChanged);

                Nothing = false;

                IsReadOnly = true;
                IsChanged = false;

                SetInitialization();
            }
        }

        private void SetInitialization()
        {
            Entity.Action = ListAction.None;
            Entity.IsInitialized = true;
        }

        #region IDialogAware implementation
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Maps "true" and "false" the same way as the lookup dialogs, but the current entity is
        /// always returned, even on Cancel or None.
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

            var parameters = new DialogParameters();
            parameters.Add("QualityCheckPoint", _entity);

            RaiseRequestClose(new DialogResult(result, parameters));
        }

        /// <summary>
        /// Does nothing when no one has subscribed to RequestClose.
        /// </summary>
        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        public virtual bool CanCloseDialog() => true;

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("message");

            _mode = parameters.GetValue<Mode>("mode");
            _qualityCheckPointID = parameters.GetValue<int>("QualityCheckPointID");
            // Stored in the inherited _hashcode, which OnSave and OnCancel send with every event
            // they publish.
            _hashcode = parameters.GetValue<int>("HashCode");
        }
        #endregion
    }
}
