using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Module.Production.Views;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// List screen for the codes of the "ProcessAttribute" category (the values of each process
    /// attribute, its sub code types). Every action goes to the "ProcessAttributeDetails" region as
    /// a "Command" navigation parameter; a new code goes under SelectedSubCodeType.
    /// </summary>
    public class ProcessAttributeListViewModel : ListBoxViewModelBase<Code, ICodeService>
    {
        private IDialogService _dialogService;
        private CodeType _codeType;
        private ObservableCollection<CodeType> _subCodeTypes;
        private CodeType _selectedSubCodeType;

        public ObservableCollection<CodeType> SubCodeTypes
        {
            get { return _subCodeTypes; }
            set { SetProperty(ref _subCodeTypes, value); }
        }

        public CodeType SelectedSubCodeType
        {
            get { return _selectedSubCodeType; }
            set { SetProperty(ref _selectedSubCodeType, value); }
        }

        public ProcessAttributeListViewModel(IEventAggregator eventAggregator, ICodeService codeService, IRegionManager regionManager,
                                             ILoginUser loginUser, IDialogService dialogService) :
                                             base(eventAggregator, codeService, regionManager, loginUser)
        {
            _dialogService = dialogService;
            eventAggregator.GetEvent<ProcessAttributeUpdatedEvent>().Subscribe(OnUpdate);
        }

        protected sealed override void OnLoad()
        {
            if (_entityList.Count == 0)
            {
                _codeType = _service.GetCodeTypeByName("ProcessAttribute");
                SubCodeTypes = _service.GetSubCodeTypes(_codeType.CodeTypeID);
                SelectedSubCodeType = _subCodeTypes.FirstOrDefault();
                _regionManager.RegisterViewWithRegion("ProcessAttributeDetails", typeof(ProcessAttributeDetails));
                GetEntitiesByName();

                if (_entityList.Count == 0)
                    Navigate("Show", selectionNavigationCallback, null);
            }
        }

        /// <summary>
        /// Sends a command to the details view; a code to show goes with its ID and sub code type,
        /// no code with EntityCount 0 and SelectedSubCodeType (the sub code type of a New).
        /// </summary>
        private void Navigate(string command, System.Action<NavigationResult> callback, Code code)
        {
            _regionManager.RequestNavigate("ProcessAttributeDetails", "ProcessAttributeDetails", callback, new NavigationParameters
            {
                { "Command", command },
                { "CodeType", _codeType },
                { "SubCodeType", code == null ? _selectedSubCodeType : code.SubCodeType },
                { "CodeID", code == null ? 0 : code.CodeID },
                { "EntityCount", code == null ? 0 : 1 },
                { "HashCode", RuntimeHelpers.GetHashCode(this) }
            });
        }

        protected sealed override void OnSelectionChanged()
        {
            // A non-empty _status (after a save) skips one navigation: the details view already shows the code.
            if (_selectedEntity != null && _status == "")
                Navigate("Show", selectionNavigationCallback, _selectedEntity);
            if (_status != "")
                _status = "";
        }

        protected sealed override void OnNew()
        {
            Navigate("New", newNavigationCallback, null);
        }

        protected sealed override void OnEdit()
        {
            if (_selectedEntity != null)
            {
                IsEditable = true;
                Navigate("Edit", r => { }, _selectedEntity);
            }
        }

        protected sealed override void OnSave()
        {
            IsEditable = false;
            Navigate("Save", saveNavigationCallback, null);
        }

        protected sealed override void OnCancel()
        {
            IsEditable = true;
            // The code selected before New is shown again when the selection was lost.
            if (_selectedEntity == null)
                _selectedEntity = _previousEntity;
            Navigate("Show", selectionNavigationCallback, _entityList.Count == 0 ? null : _selectedEntity);
        }

        protected sealed override void OnDelete()
        {
            if (_selectedEntity == null)
                return;
            bool result = true;
            IDialogParameters confirmationParameters = new DialogParameters();
            string message = string.Format((string)Application.Current.Resources["Question.DeletionConfirmation"], _selectedEntity.CodeName);
            confirmationParameters.Add("Message", message);
            _dialogService.ShowDialog("ConfirmationDialog", confirmationParameters, r =>
            {
                if (r.Result != ButtonResult.Yes)
                    result = false;
            });
            if (!result)
                return;

            // The row above the deleted one is selected after the reload, or row 0, or none.
            int index = _entityList.IndexOf(_selectedEntity);
            if (_entityList.Count == 1)
                index = -1;
            else if (index != 0)
                index--;

            _service.DeleteCode(_selectedEntity, _loginUser);
            GetEntitiesByName();
            IsEditable = false;
            if (index >= 0)
                SelectedEntity = _entityList[index];
            else
            {
                SelectedEntity = null;
                Navigate("Show", selectionNavigationCallback, null);
            }
        }

        protected sealed override void OnRefresh()
        {
            GetEntitiesByName();
            IsChanged = false;
        }

        protected sealed override void GetEntitiesByName()
        {
            EntityList = _service.GetCodes("ProcessAttribute", _searchText);
            NumberOfRows = "(" + _entityList.Count.ToString() + ")";

            // After a save _updatedID selects the saved code once.
            if (_entityList.Count >= 1 && (_selectedEntity == null || _selectedEntity != _previousEntity))
                if (_updatedID == 0)
                    SelectedEntity = _entityList[0];
                else
                {
                    SelectedEntity = _entityList.FirstOrDefault(x => x.CodeID == _updatedID);
                    _updatedID = 0;
                }
        }
    }
}
