/*
 * Lists sales lines for production page by page and drives the SalesProductionList region from the
 * current selection. Each load or page request asks the service for one page, fills EntityList,
 * shows the total in NumberOfRows and selects the first line. The selection is then sent by
 * navigation with Command "Show", the line, an entity count, this object's hash code and the
 * region manager, which SalesProductionListViewModel reads in OnNavigatedTo. A pager drives paging
 * through GetTotalCount and GetRecordsBy.
 */
using Prism.Commands;
using Prism.Ioc;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Module.Production.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class SalesOrderListForProductionViewModel : ListViewModelBase<SalesLine, ISalesProductionService>, IPageControlContract
    {
        private IDialogService _dialogService;

        private IContainerProvider _container;
        public SalesOrderListForProductionViewModel(IContainerProvider container, IEventAggregator eventAggregator, ISalesProductionService salesProductionService
                                        , IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService)
                                        : base(eventAggregator, salesProductionService, regionManager, loginUser)
        {
            _container = container;
            _dialogService = dialogService;

            _pageNumber = 1;
            // Starts on page 1 with two rows per page; GetRecordsBy overwrites both when the pager
            // asks for another page.
            _pageRowCount = 2;

            _title = (string)Application.Current.Resources["Title.SalesProduction"];
        }

        protected sealed override void OnLoad()
        {
            // Runs only while the list is empty, so a filled list is not loaded again; the region
            // registration is done on the first load only (no query has set NumberOfRows yet).
            if (_entityList.Count == 0)
            {
                if (NumberOfRows == null) _regionManager.RegisterViewWithRegion("SalesProductionList", typeof(SalesProductionList));

                GetEntitiesByFilter();

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("Command", "Show");

                if (_entityList.Count == 0)
                    parameters.Add("EntityCount", 0);
                else
                {
                    // The receiving view reads "EntityCount" first and only takes "SalesLine" when
                    // it is not 0, so an empty result navigates with count 0 and no line.
                    parameters.Add("SalesLine", _selectedEntity);
                    parameters.Add("EntityCount", 1);
                }
                parameters.Add("HashCode", GetHashCode());
                // The region manager travels with the parameters because
                // SalesProductionListViewModel takes it from here, not from its constructor, and
                // uses it to open the details screen.
                parameters.Add("RegionManager", _regionManager);

                _regionManager.RequestNavigate("SalesProductionList", "SalesProductionList", selectionNavigationCallback, parameters);
            }
        }
        protected sealed override void GetEntitiesByFilter()
        {
            // The service fills both counters by reference: the total feeds NumberOfRows, e.g. 57
            // rows shows "(57)", and the filtered count is what GetTotalCount reports.
            EntityList = new ObservableCollection<SalesLine>(_service.GetSalesLineListByPage(_pageNumber, _pageRowCount, ref _numberOfTotalRows, ref _numberOfFilteredRows));

            NumberOfRows = "(" + _numberOfTotalRows.ToString() + ")";

            if (_entityList.Count < 1) return;

            SelectedEntity = _entityList[0];
        }
        protected sealed override void OnSelectionChanged()
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("Command", "Show");

            if (_entityList.Count == 0)
                parameters.Add("EntityCount", 0);
            else
            {
                // Falls back to the first line when nothing is selected, so the navigation below
                // carries a line whenever the list has one.
                if (_selectedEntity == null) _selectedEntity = EntityList[0];

                parameters.Add("SalesLine", _selectedEntity);
                parameters.Add("EntityCount", 1);
            }
            parameters.Add("HashCode", GetHashCode());
            parameters.Add("RegionManager", _regionManager);

            _regionManager.RequestNavigate("SalesProductionList", "SalesProductionList", selectionNavigationCallback, parameters);
        }

        public uint GetTotalCount()
        {
            // Returns the filtered count from the last query, so the pager's page count follows
            // the filter rather than the grand total.
            return _numberOfFilteredRows;
        }
        public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
        {
            // Written before the reload because GetEntitiesByFilter reads these two fields for the
            // service call.
            _pageNumber = pageNumber;
            _pageRowCount = numberOfRecords;

            GetEntitiesByFilter();

            return EntityList.ToList<object>();
        }
    }
}
