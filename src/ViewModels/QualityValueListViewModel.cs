/*
 * Lists the quality values of one selected quality value type and steers a details region by
 * sending it Prism navigation requests whose "Command" parameter is Show, New, Edit or Save.
 * GetEntitiesByName reloads the list from the selected type, the search text and ChkDelete, and
 * that reload also chooses which row is selected. A selection change navigates the details view to
 * show that row, while the overridden toolbar methods send the other commands. Every request
 * carries RuntimeHelpers.GetHashCode(this), the identity hash of this instance.
 * QualityValueUpdatedEvent is subscribed so that saves made in the details view reach OnUpdate.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using BELTATRO.Core;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Module.Production.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System.Runtime.CompilerServices;
using System.Linq;
using System.ComponentModel;

namespace BELTATRO.Module.Production.ViewModels
{
    public class QualityValueListViewModel : ListBoxViewModelBase<QualityValue, IQualityValueService>
    {
        private IDialogService _dialogService;
        /// <summary>
        /// Replaced as a whole by GetQualityValueTypes. Types created through the dialog are
        /// appended to it.
        /// </summary>
        private ObservableCollection<QualityValueType> _qualityValueTypes;
        private QualityValueType _selectedQualityValueType;
        /// <summary>
        /// Passed as the third filter argument to GetQualityValues. Changing it has no effect until
        /// OnChecked or another reload runs.
        /// </summary>
        private bool _chkDelete;

        public DelegateCommand QualityValueTypeChangedCommand { get; private set; }
        public DelegateCommand NewQualityValueTypeCommand { get; private set; }

        public ObservableCollection<QualityValueType> QualityValueTypes
        {
            get { return _qualityValueTypes; }
            set { SetProperty(ref _qualityValueTypes, value); }
        }

        public QualityValueType SelectedQualityValueType
        {
            get { return _selectedQualityValueType; }
            set { SetProperty(ref _selectedQualityValueType, value); }
        }

        public bool ChkDelete
        {
            get { return _chkDelete; }
            set { SetProperty(ref _chkDelete, value); }
        }

        public QualityValueListViewModel(IEventAggregator eventAggregator, IQualityValueService qualityValueService,
                                         IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService) :
                                         base(eventAggregator, qualityValueService, regionManager, loginUser)
        {
            _dialogService = dialogService;
            eventAggregator.GetEvent<QualityValueUpdatedEvent>().Subscribe(OnUpdate);
            QualityValueTypeChangedCommand = new DelegateCommand(OnQualityValueTypeChanged);
            NewQualityValueTypeCommand = new DelegateCommand(OnNewQualityValueType);
        }

        protected sealed override void OnLoad()
        {
            // Setup runs while the list is still empty; the view is registered only on the first
            // load (types not yet read), so it is not registered twice.
            if (_entityList.Count == 0)
            {
                if (_qualityValueTypes == null)
                    _regionManager.RegisterViewWithRegion(Constants.QualityValueDetails, typeof(QualityValueDetails));

                // The first type becomes the default selection, because GetEntitiesByName loads
                // nothing while no type is selected.
                GetQualityValueTypes();
                if (QualityValueTypes.Count > 0)
                    SelectedQualityValueType = QualityValueTypes[0];

                GetEntitiesByName();
                // With no rows nothing gets selected, so the details view is told directly to show
                // its empty state (EntityCount 0).
                if (_entityList.Count == 0)
                {
                    NavigationParameters p = new NavigationParameters();
                    p.Add("Command", Constants.Show);
                    p.Add(Constants.EntityCount, 0);
                    p.Add(Constants.QualityValueType, _selectedQualityValueType);
                    p.Add(Constants.HashCode, RuntimeHelpers.GetHashCode(this));
                    _regionManager.RequestNavigate(Constants.QualityValueDetails, Constants.QualityValueDetails, selectionNavigationCallback, p);
                }
            }
        }

        protected sealed override void OnEdit()
        {
            // Edit needs a selected row. The details view keeps its loaded entity and only unlocks
            // it, so it does not read the ID and type sent here.
            if (_selectedEntity != null)
            {
                IsEditable = true;
                NavigationParameters p = new NavigationParameters();
                p.Add("Command", "Edit");
                p.Add(Constants.QualityValueID, _selectedEntity.QualityValueID);
                p.Add(Constants.QualityValueType, _selectedQualityValueType);
                p.Add(Constants.HashCode, RuntimeHelpers.GetHashCode(this));
                _regionManager.RequestNavigate(Constants.QualityValueDetails, Constants.QualityValueDetails, p);
            }
        }

        protected sealed override void OnSave()
        {
            // No result is checked here. The details view's ConfirmNavigationRequest can still
            // veto the Save.
            IsEditable = false;
            NavigationParameters p = new NavigationParameters();
            p.Add("Command", "Save");
            p.Add(Constants.HashCode, RuntimeHelpers.GetHashCode(this));
            _regionManager.RequestNavigate(Constants.QualityValueDetails, Constants.QualityValueDetails, saveNavigationCallback, p);
        }

        protected sealed override void OnCancel()
        {
            IsEditable = true;
            NavigationParameters p = new NavigationParameters();
            p.Add("Command", Constants.Show);
            // An empty list sends the details view to its empty state. Otherwise, if a previous
            // entity exists, it is reselected when nothing is selected, and it is reloaded through
            // Show, which replaces the edited entity.
            if (_entityList.Count == 0)
                p.Add(Constants.EntityCount, 0);
            else
            {
                if (_previousEntity != null)
                {
                    if (_selectedEntity == null)
                        _selectedEntity = _previousEntity;
                
                    p.Add(Constants.QualityValueID, _selectedEntity.QualityValueID);
                    p.Add(Constants.QualityValueType, _selectedQualityValueType);
                    p.Add(Constants.EntityCount, 1);
                }
            }
            p.Add(Constants.HashCode, RuntimeHelpers.GetHashCode(this));
            
            _regionManager.RequestNavigate(Constants.QualityValueDetails, Constants.QualityValueDetails, selectionNavigationCallback, p);
        }

        protected sealed override void OnNew()
        {
            // A new quality value needs a type to attach to. Without one, an information dialog is
            // shown and no navigation happens.
            if (_selectedQualityValueType == null)
            {

                IDialogParameters p = new DialogParameters();
                p.Add(Constants.Message, Application.Current.Resources["Information.NotSelected"] as string);
                _dialogService.ShowDialog(Constants.InformationDialog, p, r =>
                {
                }, "InformDialogWindow");
            }
            else
            {
                NavigationParameters p = new NavigationParameters();
                p.Add("Command", "New");
                p.Add(Constants.QualityValueType, _selectedQualityValueType);
                p.Add(Constants.HashCode, RuntimeHelpers.GetHashCode(this));
                _regionManager.RequestNavigate(Constants.QualityValueDetails, Constants.QualityValueDetails, newNavigationCallback, p);
            }
        }

        protected sealed override void OnDelete()
        {
            if (_selectedEntity == null)
                return;
            bool isCancelled = false;
            IDialogParameters p = new DialogParameters();
            string message = string.Format(Application.Current.Resources["Question.DeletionConfirmation"] as string, _selectedEntity.QualityValueName);
            p.Add(Constants.Message, message);
            // The dialog is expected to block, so isCancelled is already set when it is checked
            // below. True means the user did not answer Yes.
            _dialogService.ShowDialog(Constants.ConfirmationDialog, p, r =>
            {
                if (r.Result != ButtonResult.Yes)
                    isCancelled = true;
            }
            );

            if (isCancelled)
                return;

            // After deletion the row before the deleted one is selected. Example: with 5 rows and
            // index 3 deleted, index becomes 2 and the old row 2 is selected after reload.
            // Deleting index 0 keeps 0, so the former second row takes its place. Deleting the
            // only row gives -1 and clears the selection.
            int index = _entityList.IndexOf(_selectedEntity);
            if (_entityList.Count == 1)
                index = -1;
            else if (_entityList.Count > 1 && index != 0)
                index -= 1;

            _service.DeleteQualityValue(_selectedEntity, _loginUser);
            GetEntitiesByName();
            // GetEntitiesByName may already have chosen a row, and this assignment overrides it.
            // The bounds check yields null when the reloaded list is shorter than the index.
            SelectedEntity = index >= 0 && index < _entityList.Count ? _entityList[index] : null;
        }

        protected sealed override void OnRefresh()
        {
            GetEntitiesByName();
            IsChanged = false;
        }

        public void OnQualityValueTypeChanged()
        {
            // The reload picks up the newly selected SelectedQualityValueType.
            GetEntitiesByName();
        }

        public void OnNewQualityValueType()
        {
            IDialogParameters p = new DialogParameters();
            p.Add(Constants.QualityValueTypes, _qualityValueTypes);
            _dialogService.ShowDialog(Constants.NewQualityValueTypeDialog, p, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    // Only an OK result adds a type. It is appended to the existing collection
                    // rather than reread from the service.
                    QualityValueTypes.Add(r.Parameters.GetValue<QualityValueType>(Constants.NewQualityValueType));
                    OnPropertyChanged(new PropertyChangedEventArgs(Constants.DetailList));
                }
            }
            );
        }

        public void GetQualityValueTypes()
        {
            QualityValueTypes = new ObservableCollection<QualityValueType>(_service.GetQualityValueTypes());
        }

        protected sealed override void OnSelectionChanged()
        {
            // A non-empty _status suppresses showing the selected row for this one change, and the
            // details view is sent to its empty state instead. _status is cleared below, so the
            // next change behaves normally.
            if (_selectedEntity != null && _status == "")
            {
                NavigationParameters p = new NavigationParameters();
                p.Add("Command", Constants.Show);
                p.Add(Constants.EntityCount, 1);
                p.Add(Constants.QualityValueID, _selectedEntity.QualityValueID);
                p.Add(Constants.QualityValueType, _selectedQualityValueType);
                p.Add(Constants.HashCode, RuntimeHelpers.GetHashCode(this));
                _regionManager.RequestNavigate(Constants.QualityValueDetails, Constants.QualityValueDetails, selectionNavigationCallback, p);
            }
            else
            {
                NavigationParameters p = new NavigationParameters();
                p.Add("Command", Constants.Show);
                p.Add(Constants.EntityCount, 0);
                p.Add(Constants.QualityValueType, _selectedQualityValueType);
                p.Add(Constants.HashCode, RuntimeHelpers.GetHashCode(this));
                _regionManager.RequestNavigate(Constants.QualityValueDetails, Constants.QualityValueDetails, selectionNavigationCallback, p);
            }

            if (_status != "")
                _status = "";
        }

        protected sealed override void GetEntitiesByName()
        {
            // Without a selected type, the list, the row count and the selection are left as they
            // are.
            if (_selectedQualityValueType != null)
            {
                EntityList = new ObservableCollection<QualityValue>(_service.GetQualityValues(_selectedQualityValueType, _searchText, _chkDelete));

                // Example: 12 rows give "(12)".
                NumberOfRows = "(" + _entityList.Count.ToString() + ")";

                // A row is chosen only when the list has rows and either nothing is selected or
                // the selection differs from _previousEntity.
                if (_entityList.Count >= 1 && (_selectedEntity == null || _selectedEntity != _previousEntity))
                {
                    // An _updatedID of 0 selects the first row. Otherwise the row with that ID is
                    // chosen, or null if the reload lacks it, and _updatedID is reset so it
                    // applies to one reload only.
                    if (_updatedID == 0)
                    {
                        SelectedEntity = _entityList[0];
                    }
                    else
                    {
                        SelectedEntity = _entityList.Where( x => x.QualityValueID == _updatedID).FirstOrDefault();
                        _updatedID = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Routed-event handler that reloads the list, so a changed ChkDelete takes effect.
        /// </summary>
        public void OnChecked(object sender, RoutedEventArgs e)
        {
            GetEntitiesByName();
        }
    }
}
