/*
 * Manages the main paged list of production orders: loading pages from the service, opening
 * ProductionOrderDialog to view or create orders, and deleting checked orders. GetEntitiesByFilter
 * is the one loading path, used by OnLoad, OnRefresh, the pager's GetRecordsBy and the checkbox
 * handler, and it reads the page fields and ChkDelete. Dialog results are merged into EntityList
 * in place, replacing by ProductionOrderID after a view and inserting at the top after a create,
 * with no reload. Deletion checks the status of each checked order against the "New" code before
 * asking for confirmation, then deletes through the service and removes the rows.
 */
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionOrderListViewModel : ListViewModelBase<ProductionOrder, IProductionOrderService>, IPageControlContract, INavigationAware
    {
        private IDialogService _dialogService;
        /// <summary>
        /// Token of the last dialog opened through ShowManaged; each new dialog overwrites it.
        /// </summary>
        private WindowToken _token;

        private bool _chkDelete;
        /// <summary>
        /// Status code table; OnDelete looks up the code named "New" in it.
        /// </summary>
        private ProductionOrderStatusCodes _productionOrderStatusCodes;
        /// <summary>
        /// Passed to the service as a filter argument; setting it does not reload by itself,
        /// OnChecked does.
        /// </summary>
        public bool ChkDelete
        {
            get { return _chkDelete; }
            set { SetProperty(ref _chkDelete, value); }
        }

        public ProductionOrderListViewModel(IEventAggregator eventAggregator, IProductionOrderService productionOrderService, IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService, ProductionOrderStatusCodes productionOrderStatusCodes)
            : base(eventAggregator, productionOrderService, regionManager, loginUser)
        {
            _dialogService = dialogService;
            _productionOrderStatusCodes = productionOrderStatusCodes;
            eventAggregator.GetEvent<ProductionOrderUpdatedEvent>().Subscribe(OnUpdate);
            _title = (string)Application.Current.Resources["Title.ProductionOrder"];
        }

        protected sealed override void OnLoad()
        {
            // Loads only while the list is empty, so coming back to the view keeps the current
            // page and selection.
            if (_entityList.Count == 0)
            {
                GetEntitiesByFilter();
            }
        }

        protected sealed override void OnSelectItem()
        {
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("HashCode", this.GetHashCode()); //고유 코드 전달 
            parameters.Add("mode", Mode.READ);
            parameters.Add("Source", "ProductionOrder"); 
            parameters.Add("ProductionOrder", _selectedEntity);

            _token = _dialogService.ShowManaged("ProductionOrderDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters p = r.Parameters; //결과 파라미터를 전달 받을 필요가 없는 경우면 Null.
                    if (EntityList == null)
                        EntityList = new ObservableCollection<ProductionOrder>();
                    // Every row whose ProductionOrderID matches the returned order is replaced by
                    // it; with no match the list stays as it was.
                    ProductionOrder productionOrder = p.GetValue<ProductionOrder>("ProductionOrder");
                    for (int i = 0; i < EntityList.Count; i++)
                    {
                        if (EntityList[i].ProductionOrderID == productionOrder.ProductionOrderID)
                        {
                            EntityList[i] = productionOrder;
                        }
                    }
                }
            }, "CustomDialogWindow");
            _dialogService.Activate(_token);
        }
        protected sealed override void OnNew()
        {
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("mode", Mode.NEW);
            parameters.Add("HashCode", this.GetHashCode()); //고유 코드 전달 
            parameters.Add("Source", "Product");

            _token = _dialogService.ShowManaged("ProductionOrderDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters p = r.Parameters; //결과 파라미터를 전달 받을 필요가 없는 경우면 Null.
                    if (EntityList == null)
                        EntityList = new ObservableCollection<ProductionOrder>();
                    ProductionOrder productionOrder = p.GetValue<ProductionOrder>("ProductionOrder");
                    // The new order is put at index 0 without a reload, so NumberOfRows and the
                    // pager counts stay unchanged until the next GetEntitiesByFilter.
                    EntityList.Insert(0, productionOrder);
                }
            }, "CustomDialogWindow");
            _dialogService.Activate(_token);
        }

        protected sealed override void OnDelete()
        {
            bool result = false;
            IDialogParameters parameters = new DialogParameters();
            string message;

            // With nothing checked, an information message is shown and nothing is deleted.
            if (!EntityList.Any(entity => entity.IsSelected))
            {
                message = (string)Application.Current.Resources["Information.NotSelected"];

                parameters.Add("Message", message);

                _dialogService.ShowDialog("InformationDialog", parameters, r => { });

                return;
            }
            else
            {
                BELTATRO.Core.Codes.Code newCode = _productionOrderStatusCodes.ListOfCodes.ToList().Find(c => c.CodeName == "New");             

                foreach (ProductionOrder po in EntityList)
                {
                    if (po.IsSelected == true)
                    {
                        // One checked order whose status is not the "New" code stops the whole
                        // deletion before confirmation; e.g. three checked orders with one in
                        // another status delete none.
                        if (po.ProductionOrderStatus != newCode)
                        {
                            message = (string)Application.Current.Resources["Information.ImpossibleDeleteProductionOrder"];

                            parameters.Add("Message", message);

                            _dialogService.ShowDialog("InformationDialog", parameters, null);

                            return;
                        }

                    }
                }

                result = true;
                message = (string)Application.Current.Resources["Question.DeletionConfirmationForSelections"];

                parameters.Add("Message", message);

                // Only an answer of Yes lets the deletion go on; No or closing the dialog clears
                // result.
                _dialogService.ShowDialog("ConfirmationDialog", parameters, r => { if (r.Result != ButtonResult.Yes) result = false; });

                // ShowDialog is modal, so the callback has already set result by this check.
                if (result == false)
                {
                    return;
                }

                ProductionOrder productionOrder = null;

                // Walks from the end so RemoveAt does not shift rows still to be visited; e.g.
                // with checked rows at 1 and 3, removing 3 first leaves row 1 at index 1.
                for (int i = EntityList.Count - 1; i >= 0; i--)
                {
                    productionOrder = EntityList[i];

                    if (productionOrder.IsSelected)
                    {
                        // Each order is deleted through the service before its row is removed, so
                        // a throw from the service leaves that row and all lower-index rows in the
                        // list.
                        _service.DeleteProductionOrder(productionOrder, _loginUser);
                        EntityList.RemoveAt(i);
                    }
                }
            }
        }

        protected sealed override void OnRefresh()
        {
            GetEntitiesByFilter();
            IsChanged = false;
        }

        protected sealed override void GetEntitiesByFilter()
        {
            EntityList = new ObservableCollection<ProductionOrder>(_service.GetProductionOrdersByFilter
(_pageNumber, _pageRowCount, _chkDelete, out _numberOfTotalRows, out _numberOfFilteredRows));
            // NumberOfRows shows the total count, while GetTotalCount gives the pager the filtered
            // count.
            NumberOfRows = "(" + _numberOfTotalRows.ToString() + ")";

            if (_entityList.Count >= 1 && _selectedEntity == null) //필터링 된 결과로 새로 로드된 리스트 버퍼에 실제 이전 선택 기록이 없었을 때, 선택 항목 복원
                if (_updatedID == 0)
                {
                    SelectedEntity = _entityList[0];
                }
                else
                {
                    SelectedEntity = _entityList.Where(x => x.ProductionOrderID == _updatedID).FirstOrDefault();
                    _updatedID = 0;
                }
        }

        public uint GetTotalCount()
        {
            // Filtered row count from the most recent GetEntitiesByFilter.
            return _numberOfFilteredRows;
        }

        /// <summary>
        /// Stores the page settings, reloads, and returns the loaded rows as objects; e.g.
        /// pageNumber 3 with 20 records asks the service for page 3 of 20 rows.
        /// </summary>
        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {
            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;

            GetEntitiesByFilter();
            return _entityList.ToList<object>();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Every navigation request reuses this instance.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Reloads the current page with ChkDelete as it is when the handler runs.
        /// </summary>
        public void OnChecked(object sender, RoutedEventArgs e)
        {
            GetEntitiesByFilter();
        }
    }
}
