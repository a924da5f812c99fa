/*
 * Lists production orders one page at a time and opens a shared production order dialog to create,
 * edit or quality-check an order. GetEntitiesByFilter is the one place that queries the service.
 * It reads the shared paging state (_pageNumber, _pageRowCount) and the deleted-orders flag, and
 * it writes the row counts that the pager reads back through GetTotalCount. The dialog callbacks
 * change only the page already in memory: they replace or insert the returned order without
 * querying the service again.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Transactions;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionOrderResultListViewModel : ListViewModelBase<ProductionOrder, IProductionOrderService>, IPageControlContract, INavigationAware
    {
        protected IDialogService _dialogService;
        /// <summary>
        /// Holds the token of the most recently opened dialog; each dialog command overwrites it
        /// before activating the window.
        /// </summary>
        protected WindowToken _token;
        public DelegateCommand QualityCheckCommand { get; private set; }

        /// <summary>
        /// Passed to the service as a query filter; setting it does not re-query by itself,
        /// OnChecked does that.
        /// </summary>
        private bool _chkDelete;
        public bool ChkDelete
        {
            get => _chkDelete;
            set => SetProperty(ref _chkDelete, value);
        }

        public ProductionOrderResultListViewModel(IEventAggregator eventAggregator, IProductionOrderService productionOrderService, IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService)
             : base(eventAggregator, productionOrderService, regionManager, loginUser)
        {
            _dialogService = dialogService;
            this.QualityCheckCommand = new DelegateCommand(OnQualityCheck);

            // Updates published elsewhere reach this list through OnUpdate, which is not defined
            // in this class.
            eventAggregator.GetEvent<ProductionOrderUpdatedEvent>().Subscribe(OnUpdate);

            this._title = (string)Application.Current.Resources["Title.ProductionOrderResult"];
        }

        /// <summary>
        /// Queries only when the list is empty, so a reused instance keeps its current page and
        /// selection when shown again.
        /// </summary>
        protected sealed override void OnLoad()
        {
            if (_entityList.Count == 0)
            {
                GetEntitiesByFilter();
            }
        }

        protected override void OnSelectItem()
        {
            var parameters = new DialogParameters();
            // The hash code identifies which list instance opened the dialog.
            parameters.Add("HashCode", this.GetHashCode());
            parameters.Add("mode", Mode.Edit);
            parameters.Add("Source", "ProductionOrderResult");
            parameters.Add("ProductionOrder", _selectedEntity);
            parameters.Add("Command", "Production");
            // On OK, the returned order replaces every entry with the same ID; for example, with
            // IDs [5, 7, 9] and a returned order with ID 7, index 1 is swapped. If the ID is not
            // on the current page, nothing is added.
            _token = _dialogService.ShowManaged("ProductionOrderDialog", parameters, r =>
            {
                if (r.Result == Prism.Services.Dialogs.ButtonResult.OK)
                {
                    var p = r.Parameters;

                    if (EntityList is null)
                        EntityList = new ObservableCollection<ProductionOrder>();

                    var productionOrder = p.GetValue<ProductionOrder>("ProductionOrder");

                    for (var i = 0; i < EntityList.Count; i++)
                    {
                        if (this.EntityList[i].ProductionOrderID == productionOrder.ProductionOrderID)
                        {
                            this.EntityList[i] = productionOrder;
                        }
                    }
                }
            }, "CustomDialogWindow");
            // ShowManaged only registers the window under the token; Activate then brings it
            // forward.
            _dialogService.Activate(_token);
        }

        /// <summary>
        /// Matches OnSelectItem except that the Command value is "QualityCheck", which the dialog
        /// receives; the result is merged back the same way.
        /// </summary>
        private void OnQualityCheck()
        {
            var parameters = new DialogParameters();
            parameters.Add("HashCode", this.GetHashCode());
            parameters.Add("mode", Mode.Edit);
            parameters.Add("Source", "ProductionOrderResult");
            parameters.Add("ProductionOrder", _selectedEntity);
            parameters.Add("Command", "QualityCheck");
            _token = _dialogService.ShowManaged("ProductionOrderDialog", parameters, r =>
            {
                if (r.Result == Prism.Services.Dialogs.ButtonResult.OK)
                {
                    var p = r.Parameters;

                    if (EntityList is null)
                        EntityList = new ObservableCollection<ProductionOrder>();

                    var productionOrder = p.GetValue<ProductionOrder>("ProductionOrder");

                    for (var i = 0; i < EntityList.Count; i++)
                    {
                        if (this.EntityList[i].ProductionOrderID == productionOrder.ProductionOrderID)
                        {
                            this.EntityList[i] = productionOrder;
                        }
                    }
                }
            }, "CustomDialogWindow");
            _dialogService.Activate(_token);
        }

        /// <summary>
        /// Add mode sends no order; a confirmed new order is inserted at index 0, so it appears
        /// first regardless of query order, and the row counts stay stale until the next query.
        /// </summary>
        protected sealed override void OnNew()
        {
            var parameters = new DialogParameters();
            parameters.Add("mode", Mode.ADD);
            parameters.Add("HashCode", this.GetHashCode());
            parameters.Add("Source", "Product");
            _token = _dialogService.ShowManaged("ProductionOrderDialog", parameters, r =>
            {
                if (r.Result == Prism.Services.Dialogs.ButtonResult.OK)
                {
                    var p = r.Parameters;
                    if (EntityList is null)
                        EntityList = new ObservableCollection<ProductionOrder>();

                    var productionOrder = p.GetValue<ProductionOrder>("ProductionOrder");

                    this.EntityList.Insert(0, productionOrder);
                }
            }, "CustomDialogWindow");
            _dialogService.Activate(_token);
        }

        protected sealed override void OnDelete()
        {
        }

        protected sealed override void OnRefresh()
        {
            GetEntitiesByFilter();
            // Cleared after reloading because the list now matches the service again.
            IsChanged = false;
        }

        protected override void GetEntitiesByFilter()
        {
            // The service fills _numberOfTotalRows and _numberOfFilteredRows through out, so the
            // count label and GetTotalCount reflect the last query; the page is replaced
            // wholesale, discarding any unsaved in-list edits.
            this.EntityList = new ObservableCollection<ProductionOrder>(_service.GetProductionOrdersByFilter(this._pageNumber, this._pageRowCount, this._chkDelete, out this._numberOfTotalRows, out this._numberOfFilteredRows));
            // The label shows the total row count, while GetTotalCount reports the filtered count
            // to the pager.
            this.NumberOfRows = "(" + this._numberOfTotalRows.ToString() + ")";

            // The selection is set only when none exists. With _updatedID 0 the first row is
            // chosen; otherwise the row with that ID is chosen, which is null if it is not on this
            // page (for example, ID 42 on a page holding 1–20).
            if (this._entityList.Count >= 1 && this._selectedEntity is null)
                if (_updatedID == 0)
                {
                    this.SelectedEntity = this._entityList[0];
                }
                else
                {
                    this.SelectedEntity = this._entityList.Where(x => x.ProductionOrderID == _updatedID).FirstOrDefault();
                    // Reset so that the remembered ID steers the selection for one query only.
                    _updatedID = 0;
                }
        }

        /// <summary>
        /// The pager sizes itself from the filtered count written by the last GetEntitiesByFilter
        /// call.
        /// </summary>
        public uint GetTotalCount()
        {
            return this._numberOfFilteredRows;
        }

        /// <summary>
        /// Stores the requested page before querying, because GetEntitiesByFilter reads these
        /// fields, and returns a detached copy of the page typed as objects.
        /// </summary>
        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag = null)
        {
            this._pageNumber = pageNumber;
            this._pageRowCount = numberOfRecords;
            this.GetEntitiesByFilter();

            return this.EntityList.ToList<object>();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true makes the region reuse this instance on navigation, which is what lets
        /// OnLoad keep the loaded page.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }

        /// <summary>
        /// Toggling the deleted-orders checkbox re-queries from the first page, since the old page
        /// number may exceed the new filtered row count.
        /// </summary>
        public void OnChecked(object sender, RoutedEventArgs e)
        {
            _pageNumber = 1;
            GetEntitiesByFilter();
        }
    }
}
