/*
 * Backs the main list of quality check points: it pages through them, opens
 * QualityCheckPointDialog to view or create one, and deletes the ticked rows. Each dialog gets
 * this instance's identity hash code. The constructor subscribes OnUpdate to
 * QualityCheckPointUpdatedEvent, which that dialog publishes on save and cancel.
 * GetEntitiesByFilter is the one reload path used by load, paging, refresh and delete, and it also
 * picks the selected row.
 */
using BELTATRO.Core;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class QualityCheckPointListViewModel : ListViewModelBase<QualityCheckPoint, IQualityCheckPointService>, IPageControlContract, INavigationAware
    {
        private IDialogService _dialogService;

        /// <summary>
        /// Holds the token of the dialog opened last; opening another one overwrites it.
        /// </summary>
        private WindowToken _token;

        public QualityCheckPointListViewModel(IEventAggregator eventAggregator,
                                              IQualityCheckPointService qualityCheckPointService,
                                              IRegionManager regionManager,
                                              ILoginUser loginUser,
                                              IDialogService dialogService)
            : base(eventAggregator, qualityCheckPointService, regionManager, loginUser)
        {
            _dialogService = dialogService;

            eventAggregator.GetEvent<QualityCheckPointUpdatedEvent>().Subscribe(OnUpdate);

            _title = (string)Application.Current.Resources["Title.QualityCheckPoint"];
        }


        protected sealed override void OnLoad()
        {
            if (_entityList.Count == 0)
            {
                GetEntitiesByFilter();
            }
        }

        protected sealed override void OnSelectItem()
        {
            DialogParameters parameters = new();
            // RuntimeHelpers.GetHashCode gives the identity hash of this object, unaffected by any
            // GetHashCode override, so the value stands for this list instance.
            parameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));
            parameters.Add("mode", Mode.Inquiry);
            parameters.Add("QualityCheckPointID", _selectedEntity.QualityCheckPointID);

            _token = _dialogService.ShowManaged("QualityCheckPointDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    if (EntityList == null)
                        EntityList = new ObservableCollection<QualityCheckPoint>();

                    var q = r.Parameters.GetValue<QualityCheckPoint>("QualityCheckPoint");

                    // Every row with the returned ID is replaced by the returned object, not just
                    // the first. Nothing is added when the ID is not on the current page.
                    for (int i = 0; i < EntityList.Count; i++)
                    {
                        if (EntityList[i].QualityCheckPointID == q.QualityCheckPointID)
                        {
                            EntityList[i] = q;
                        }
                    }

                }
            }, "CustomDialogWindow");
            _dialogService.Activate(_token);


        }

        protected sealed override void OnNew()
        {
            DialogParameters parameters = new();
            parameters.Add("mode", Mode.New);
            parameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));

            _token = _dialogService.ShowManaged("QualityCheckPointDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    if (EntityList == null)
                        EntityList = new ObservableCollection<QualityCheckPoint>();

                    var q = r.Parameters.GetValue<QualityCheckPoint>("QualityCheckPoint");

                    // New entries go to the top of the current page without a requery, unless the
                    // reload after the dialog's save already lists them.
                    if (!EntityList.Any(e => e.QualityCheckPointID == q.QualityCheckPointID))
                        EntityList.Insert(0, q);
                }
            }, "CustomDialogWindow");
            _dialogService.Activate(_token);
        }

        protected sealed override void OnDelete()
        {
            ObservableCollection<QualityCheckPoint> qualityCheckPoints = new();

            foreach (var q in EntityList)
            {
                if (q.IsSelected)
                    qualityCheckPoints.Add(q);
            }

            // If nothing is ticked, there is no prompt and no deletion.
            if (qualityCheckPoints.Count == 0)
                return;


            bool isCancelled = false;
            DialogParameters parameters = new();
            var msg = string.Format((string)Application.Current.Resources["Question.DeletionConfirmationForSelections"]); //"선택하신 품질검사 기준을 삭제하시겠습니까?"

            parameters.Add("Message", msg);

            // Modal confirmation; any answer but Yes sets isCancelled true, which here cancels the
            // deletion.
            _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
            {
                if (r.Result != ButtonResult.Yes)
                    isCancelled = true;
            });


            if (isCancelled)
                return;

            // Works out which row to select after the reload, one step up from the current row.
            // For example, index 3 of 5 becomes 2, index 0 stays 0, and a one-row list gives -1 so
            // that nothing is selected.
            var selectedIdx = _entityList.IndexOf(_selectedEntity);

            if (_entityList.Count == 1)
                selectedIdx = -1;
            else if (_entityList.Count > 1 && selectedIdx != 0)
            {
                selectedIdx--;
            }

            // All ticked rows are deleted in one service call, whether or not the selected row is
            // among them.
            _service.DeleteQualityCheckPoint(qualityCheckPoints, _loginUser);

            GetEntitiesByFilter();

            // The index is checked against the reloaded list, which may be shorter; an index past
            // its end, or below 0, selects nothing.
            SelectedEntity = selectedIdx >= 0 && selectedIdx < _entityList.Count ? _entityList[selectedIdx] : null;
        }

        protected sealed override void OnRefresh()
        {

            GetEntitiesByFilter();

            // The reload replaces the list from the service, so IsChanged is cleared afterward.
            IsChanged = false;
        }

        protected sealed override void GetEntitiesByFilter()
        {
            EntityList = new ObservableCollection<QualityCheckPoint>((_service.GetQualityCheckPointsByFilter(_pageNumber, _pageRowCount,
                                                ref _numberOfTotalRows, ref _numberOfFilteredRows)));

            NumberOfRows = "(" + _numberOfTotalRows.ToString() + ")";

            // Selection changes only when the page has rows and nothing is selected yet. It goes
            // to the first row when _updatedID is 0, otherwise to the row with that ID, or to null
            // when that row is not on this page. _updatedID is then reset so it applies only once.
            if (_entityList.Count >= 1 && _selectedEntity == null)
                if (_updatedID == 0)
                {
                    SelectedEntity = _entityList[0];
                }
                else
                {
                    SelectedEntity = _entityList.Where(x => x.QualityCheckPointID == _updatedID).FirstOrDefault();

                    _updatedID = 0;
                }

        }


        #region IPageControlContract implementation
        /// <summary>
        /// The pager gets the filtered row count, while NumberOfRows shows the total.
        /// </summary>
        public uint GetTotalCount()
        {
            return _numberOfFilteredRows;
        }
        #endregion

        /// <summary>
        /// Stores the page the pager asked for and reloads through GetEntitiesByFilter; unlike the
        /// lookup dialogs, rows are not marked against any filter list.
        /// </summary>
        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {
            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;

            GetEntitiesByFilter();

            return EntityList.Cast<object>().ToList();
        }
        #region INavigationAware implementation
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true lets navigation reuse this instance for every request to its view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion

    }
}
