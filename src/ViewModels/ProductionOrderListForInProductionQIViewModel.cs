/*
 * Shows production orders for InProductionQI in the inherited paged list and opens the
 * quality-check result dialog for the chosen one. GetEntitiesByFilter asks the service for the
 * page held in the base fields _pageNumber and _pageRowCount, writes the total and filtered row
 * counts back into base fields, and rebuilds EntityList. OnSelectItem reads _selectedEntity and
 * its QualityCheckList, so it relies on a selection, which the reload sets when the page has rows.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionOrderListForInProductionQIViewModel : ProductionOrderResultListViewModel
    {
        public ProductionOrderListForInProductionQIViewModel(IEventAggregator eventAggregator, IProductionOrderService productionOrderService,
                                                IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService)
            : base(eventAggregator, productionOrderService, regionManager, loginUser, dialogService)
        {
            // The title is read from the application resources at construction; a resource under
            // this key that is not a string makes the cast throw.
            _title = (string)Application.Current.Resources["Title.ProductionOrderResultForInproductionQI"];
        }

        protected override void GetEntitiesByFilter()
        {
            EntityList = new ObservableCollection<ProductionOrder>(_service.GetProductionOrdersForInProductionQIByFilter
                                    (_pageNumber, _pageRowCount, out _numberOfTotalRows, out _numberOfFilteredRows));
            // The header shows the total row count, not the filtered one; e.g. 120 total and 15
            // filtered displays "(120)".
            NumberOfRows = "(" + _numberOfTotalRows.ToString() + ")";

            if (_entityList.Count >= 1 && _selectedEntity == null) //필터링 된 결과로 새로 로드된 리스트 버퍼에 실제 이전 선택 기록이 없었을 때, 선택 항목 복원
                if (_updatedID == 0)
                {
                    SelectedEntity = _entityList[0];
                }
                else
                {
                    // A pending _updatedID selects that order only if it is on the loaded page,
                    // otherwise FirstOrDefault leaves the selection null; the ID is cleared either
                    // way, so later reloads select the first row.
                    SelectedEntity = _entityList.Where(x => x.ProductionOrderID == _updatedID).FirstOrDefault();
                    _updatedID = 0;
                }
        }

        protected override void OnSelectItem()
        {
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("HashCode", this.GetHashCode());
            parameters.Add("ProductionOrder", _selectedEntity);
            parameters.Add("QualityCheckList", _selectedEntity.QualityCheckList);
            // The dialog gets the order, its QualityCheckList and the type "InProductionQI" under
            // these keys.
            parameters.Add("QualityCheckType", "InProductionQI");

            _token = _dialogService.ShowManaged("ProductionQualityCheckResultDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters p = r.Parameters; //결과 파라미터를 전달 받을 필요가 없는 경우면 Null.
                }
            }, "CustomDialogWindow");
            // The token returned by ShowManaged is kept in _token and passed to Activate.
            _dialogService.Activate(_token);
        }
    }
}
