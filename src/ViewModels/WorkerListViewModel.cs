/*
 * Keeps a list of workers, filtered by search text and loaded through the worker service, and
 * drives the "WorkerDetails" region by navigating to it. Each navigation carries a "Command" value
 * (Show, Edit, Save or New) plus the view model's identity hash, so the receiving view knows what
 * to do and which caller sent it. The base class calls the sealed overrides for load, search,
 * selection, edit, save, cancel, new, delete and refresh. Several of them reload the list through
 * GetEntitiesByName, which also picks the entity to select. Adding individual workers goes through
 * a user-picking dialog, and each chosen user is stored as a new worker.
 */
#region Using Directives

using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Module.Production.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

#endregion

namespace BELTATRO.Module.Production.ViewModels
{
    public class WorkerListViewModel : ListBoxViewModelBase<Worker, IWorkerService>
    {
        #region Fields

        private IDialogService _dialogService;

        /// <summary>
        /// Used only to look up the "Individual" worker type code when new workers are created from
        /// selected users.
        /// </summary>
        private WorkerTypeCodes _workerTypeCodes;
        #endregion

        #region Properties

        public DelegateCommand AddWorkersCommand { get; private set; }

        #endregion

        #region Constructors

        public WorkerListViewModel(IEventAggregator eventAggregator, IWorkerService workerService, IRegionManager regionManager,
                                   ILoginUser loginUser, IDialogService dialogService, WorkerTypeCodes workerTypeCodes) :
                                   base(eventAggregator, workerService, regionManager, loginUser)
        {
            _dialogService = dialogService;
            _workerTypeCodes = workerTypeCodes;
            // Keeps the list in step with worker changes published elsewhere through the event
            // aggregator.
            eventAggregator.GetEvent<WorkerUpdatedEvent>().Subscribe(OnUpdate);
            AddWorkersCommand = new DelegateCommand(OnAddWorkers);
        }

        #endregion

        #region Methods

        protected sealed override void OnLoad()
        {
            // Registration and the first fetch happen only while the list is empty, so a later
            // load with items already present does nothing.
            if (_entityList.Count == 0)
            {
                _regionManager.RegisterViewWithRegion("WorkerDetails", typeof(WorkerDetails));
                GetEntitiesByName();

                // 빈 WorkerDetails 화면 출력
                if (_entityList.Count == 0)
                {
                    // An EntityCount of 0 asks the details view for its empty screen, because
                    // there is no worker to show.
                    NavigationParameters navigationParameters = new NavigationParameters
                    {
                        { "Command", "Show" },
                        { "EntityCount", 0 },
                        { "HashCode", RuntimeHelpers.GetHashCode(this) } // CallerHashCode
                    };
                    _regionManager.RequestNavigate("WorkerDetails", "WorkerDetails", selectionNavigationCallback, navigationParameters);
                }

            }
        }

        protected sealed override void OnSearchTextChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the SearchText property refetches, and a null argument is ignored.
            if (e != null && string.Equals(e.PropertyName, "SearchText", StringComparison.Ordinal))
            {
                GetEntitiesByName();
            }
        }

        protected sealed override void OnSelectionChanged()
        {
            // A non-empty _status suppresses exactly one selection change: nothing is shown and
            // the status is cleared, so the next change navigates as usual.
            if (_selectedEntity != null && _status == "")
            {
                // WorkerDetails 화면 출력
                NavigationParameters navigationParameters = new NavigationParameters
                {
                    { "Command", "Show" },
                    { "EntityCount", 1 },
                    { "WorkerID", _selectedEntity.WorkerID },
                    { "WorkerType", _selectedEntity.WorkerType.CodeName},
                    { "HashCode", RuntimeHelpers.GetHashCode(this) } // CallerHashCode
                };
                _regionManager.RequestNavigate("WorkerDetails", "WorkerDetails", selectionNavigationCallback, navigationParameters);
            }
            if (_status != "")
                _status = "";
        }

        protected sealed override void OnEdit()
        {
            // Individual은 편집 불가
            if (_selectedEntity != null && _selectedEntity.WorkerType.CodeName.Equals("Individual"))
            {
                IDialogParameters informationDialogParameters = new DialogParameters();
                // The message text comes from application resources by key, and the dialog result
                // is ignored.
                string message = (string)Application.Current.Resources["Information.IndividualCannotEdit"];
                informationDialogParameters.Add("Message", message);

                // Information dialog를 출력함
                _dialogService.ShowDialog("InformationDialog", informationDialogParameters, r => { });
            }
            else if (_selectedEntity != null)
            {
                // Editable mode is set before the details view is told to enter Edit, and this
                // navigation passes no callback.
                IsEditable = true;

                // WorkerDetails 화면 출력 (Edit Mode)
                NavigationParameters navigationParameters = new NavigationParameters
                {
                    { "Command", "Edit" },
                    { "WorkerID", _selectedEntity.WorkerID },
                    { "WorkerType", _selectedEntity.WorkerType.CodeName},
                    { "HashCode", RuntimeHelpers.GetHashCode(this) } // CallerHashCode
                };
                _regionManager.RequestNavigate("WorkerDetails", "WorkerDetails", navigationParameters);
            }
        }

        protected sealed override void OnSave()
        {
            // Editing ends before the Save command is sent, and saveNavigationCallback receives
            // the navigation result.
            IsEditable = false;

            // WorkerDetails 화면에 저장 명령을 보냄
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "Command", "Save" },
                { "HashCode", RuntimeHelpers.GetHashCode(this) } // CallerHashCode
            };
            _regionManager.RequestNavigate("WorkerDetails", "WorkerDetails", saveNavigationCallback, navigationParameters);
        }

        protected sealed override void OnCancel()
        {
            IsEditable = true;

            // WorkerDetails 화면에 작업자 정보를 보냄
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("Command", "Show");
            // With an empty list the details view gets EntityCount 0. With a previous entity, the
            // selection falls back to it if nothing is selected, and the selected worker's ID is
            // sent. If the list has items but there is no previous entity, only Command and
            // HashCode are sent.
            if (_entityList.Count == 0)
                navigationParameters.Add("EntityCount", 0);
            else if (_previousEntity != null)
            {
                if (_selectedEntity == null)
                    _selectedEntity = _previousEntity;
                navigationParameters.Add("WorkerID", _selectedEntity.WorkerID);
                navigationParameters.Add("EntityCount", 1);
            }
            navigationParameters.Add("HashCode", RuntimeHelpers.GetHashCode(this)); // CallerHashCode
            _regionManager.RequestNavigate("WorkerDetails", "WorkerDetails", selectionNavigationCallback, navigationParameters);
        }

        protected sealed override void OnNew()
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("Command", "New");
            // A new worker always starts as an Organization, since individual workers are created
            // through the add-workers dialog instead.
            navigationParameters.Add("WorkerType", "Organization");
            navigationParameters.Add("HashCode", RuntimeHelpers.GetHashCode(this)); // CallerHashCode
            _regionManager.RequestNavigate("WorkerDetails", "WorkerDetails", newNavigationCallback, navigationParameters);
        }

        protected sealed override void OnDelete()
        {
            // With an empty list nothing is selected and there is nothing to delete.
            if (_selectedEntity == null) return;
            // ShowDialog is modal, and its callback runs when the dialog closes, so result is
            // already set when it is checked below.
            bool result = true;
            // Question dialog를 출력하고 삭제를 확인받음
            IDialogParameters questionDialogParameters = new DialogParameters();
            string strQuestionDeletionConfirmation = (string)Application.Current.Resources["Question.DeletionConfirmation"];
            string message = string.Format(strQuestionDeletionConfirmation, _selectedEntity.WorkerName);
            questionDialogParameters.Add("Message", message);
            _dialogService.ShowDialog("ConfirmationDialog", questionDialogParameters, r => {
                if (r.Result != ButtonResult.Yes)
                    result = false;
            });

            // 아니오를 클릭한 경우 기존의 선택과 편집 상태를 유지함
            if (result == false)
                return;

            // 리스트에서 삭제한 항목의 위치
            int selectedIndex = _entityList.IndexOf(_selectedEntity);
            // The index is taken before deletion and applied to the reloaded list. With three
            // items, deleting index 2 selects index 1, and deleting index 0 keeps index 0, which
            // is then the former second item. A single item gives -1, which clears the selection.
            if (_entityList.Count == 1)
                selectedIndex = -1;
            else if (_entityList.Count > 1 && selectedIndex != 0)
                selectedIndex--;

            // 선택된 Worker를 삭제함
            _service.DeleteWorker(_selectedEntity.WorkerID, _loginUser);

            // Reloading after the delete makes the list and the row count reflect what the service
            // now holds.
            GetEntitiesByName();

            // 삭제한 항목 바로 앞의 항목을 화면에 출력. 삭제한 항목이 맨 앞이면 0번째 항목을 출력. 리스트가 비어있으면 기본 화면을 출력
            if (selectedIndex >= 0)
                SelectedEntity = _entityList[selectedIndex];
            else
            {
                SelectedEntity = null;
            }
            IsEditable = false;

            // WorkerDetails 화면을 갱신함
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("Command", "Show");
            // WorkerID is null when the list became empty, and EntityCount is the count after
            // reloading.
            navigationParameters.Add("WorkerID", _selectedEntity?.WorkerID);
            navigationParameters.Add("HashCode", RuntimeHelpers.GetHashCode(this)); // CallerHashCode
            navigationParameters.Add("EntityCount", _entityList.Count);
            _regionManager.RequestNavigate("WorkerDetails", "WorkerDetails", selectionNavigationCallback, navigationParameters);
        }

        protected sealed override void OnRefresh()
        {
            GetEntitiesByName();
            // Refetching discards unsaved state, so the changed flag is cleared.
            IsChanged = false;
        }

        private void OnAddWorkers()
        {
            // 선택 가능한 사용자를 리스트 다이얼로그에 출력하기 위해 필터 조건에 넣기 위한 사용자 리스트를 생성함
            IDialogParameters userListDialogParameters = new DialogParameters();

            // Collects the users already linked to Individual workers and passes them to the
            // dialog as its Filters.
            List<AppUser> users = _entityList.Where(w => w.WorkerType.CodeName.Equals("Individual")).Select(w => w.User).ToList();

            // 선택된 리스트 중에 null인 항목은 제거함
            for (int i = users.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so that RemoveAt does not shift items that have not
                // been checked yet.
                if (users[i] == null)
                {
                    users.RemoveAt(i);
                }
            }
            userListDialogParameters.Add("Filters", users);

            _dialogService.ShowDialog("UserListDialog", userListDialogParameters, r =>
            {
                // Cancel 클릭한 경우 아무것도 하지 않음

                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters parameters = r.Parameters;

                    // Guards the duplicate check below against a list that was never loaded.
                    if (EntityList == null)
                        EntityList = new ObservableCollection<Worker>();

                    // 선택된 리스트에 사용자 추가
                    List<AppUser> selectedAppUsers = parameters.GetValue<List<AppUser>>("Users");
                    foreach (AppUser selectedAppUser in selectedAppUsers)
                    {
                        bool found = false;
                        foreach (Worker worker in EntityList)
                        {
                            // A user counts as already present if any worker's linked user has the
                            // same AppUserID. Workers without a user never match.
                            if (worker.User?.AppUserID == selectedAppUser.AppUserID)
                            {
                                found = true;
                            }
                        }

                        // 이미 리스트에 있는 경우에는 추가하지 않음
                        if (found)
                        {
                            continue;
                        }

                        // 리스트에 없는 경우에는 추가함
                        Worker newWorker = new Worker { WorkerName = selectedAppUser.Name,
                                                        WorkerType = _workerTypeCodes.ListOfCodes.ToList().Find(wtc => wtc.CodeName.Equals("Individual")),
                                                        User = selectedAppUser};
                        // Each new worker is saved at once through the service, and the list is
                        // refetched once after the loop.
                        _service.AddWorker(newWorker, _loginUser);
                    }

                    GetEntitiesByName();
                }

            });
        }

        protected sealed override void GetEntitiesByName()
        {
            // A null result leaves the previous list in place, so the count and selection below
            // use the old data.
            ObservableCollection<Worker> workers = _service.GetWorkers(_searchText, "");
            if (workers != null)
            {
                EntityList = workers;
            }
            // Shows the count in parentheses, for example "(5)" for five workers.
            NumberOfRows = "(" + _entityList.Count.ToString() + ")";

            // The selection is reset only when the list has items and the current selection is
            // null or differs from the previous entity. Then _updatedID 0 selects the first item,
            // and any other value selects the matching worker.
            if (_entityList.Count >= 1 && (_selectedEntity == null || _selectedEntity != _previousEntity))
                if (_updatedID == 0)
                    SelectedEntity = _entityList[0];
                else
                {
                    // FirstOrDefault yields null if the updated worker is not in the filtered
                    // list. The ID is then cleared so it is used only once.
                    SelectedEntity = _entityList.Where(x => x.WorkerID == _updatedID).FirstOrDefault();
                    _updatedID = 0;
                }
        }
        #endregion
    }
}
