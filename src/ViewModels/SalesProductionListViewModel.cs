/*
 * Lists the sales productions of one sales line and the production orders of the selected
 * production, with dialogs to add or edit productions and to open orders. OnNavigatedTo receives
 * the line, command, hash code and region manager, loads the line's productions, stamps each with
 * the line's item, selects the first and calls OnSalesProductionSelected. That method fetches the
 * production's orders into a filtered default collection view. Order edits come back from a
 * managed dialog and replace list entries by ID, and the details screen opens through the region
 * manager saved by the last navigation.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    public class SalesProductionListViewModel : ListDetailsViewModelBase<SalesLine, ISalesProductionService>, INavigationAware, IConfirmNavigationRequest
    {
        private IDialogService _dialogService;
        private IProductionOrderService _productionOrderService;
        private WindowToken _token;
        /// <summary>
        /// Not set in the constructor; OnNavigatedTo assigns it from the "RegionManager" parameter,
        /// so it is null until the first navigation.
        /// </summary>
        private IRegionManager _regionManager;

        protected bool _isEditable = false;
        protected SalesProduction _selectedSalesProduction;
        protected ProductionOrder _selectedProductionOrder;
        private ObservableCollection<SalesProduction> _salesProductionList;
        /// <summary>
        /// Default view over the selected production's order list, filtered by
        /// ProductionOrderFilter; null while no production is selected.
        /// </summary>
        private ICollectionView _productionOrderCollection;
        private IContainerProvider _container;

        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand SalesProductionSelectedCommand { get; private set; }
        public DelegateCommand<object> ProductionOrderSelectedCommand { get; private set; }
        public DelegateCommand<object> EditSalesProductionCommand { get; private set; }
        public DelegateCommand<object> ShowSalesProductionDetailsCommand { get; private set; }

        public bool IsEditable { get => _isEditable; set => SetProperty(ref _isEditable, value); }
        public SalesProduction SelectedSalesProduction { get => _selectedSalesProduction; set => SetProperty(ref _selectedSalesProduction, value); }
        public ProductionOrder SelectedProductionOrder { get => _selectedProductionOrder; set => SetProperty(ref _selectedProductionOrder, value); }
        public ObservableCollection<SalesProduction> SalesProductionList { get => _salesProductionList; set => SetProperty(ref _salesProductionList, value); }
        public ICollectionView ProductionOrderCollection { get => _productionOrderCollection; set => SetProperty(ref _productionOrderCollection, value); }

        /// <summary>
        /// Command and hash code of the last navigation, kept by OnNavigatedTo.
        /// </summary>
        private string command;
        private int hashcode;

        /// <summary>
        /// Filter for the order view: hides orders whose Action is Delete and any order with
        /// ProductionOrderID 0, whatever its action.
        /// </summary>
        private bool ProductionOrderFilter(object productionOrder)
        {
            ProductionOrder order = productionOrder as ProductionOrder;

            if (order.Action == ListAction.Delete || order.ProductionOrderID == 0)
                return false;
            else
                return true;
        }
        public SalesProductionListViewModel(IContainerProvider container, IRegionManager regionManager, ISalesProductionService salesProductionService, IProductionOrderService productionOrderService
            , ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService)
            : base(salesProductionService, loginUser, ea)
        {
            _dialogService = dialogService;

            // LoadedCommand is bound to OnLoad, which does nothing; loading happens in
            // OnNavigatedTo.
            LoadedCommand = new DelegateCommand(OnLoad);
            SalesProductionSelectedCommand = new DelegateCommand(OnSalesProductionSelected);
            EditSalesProductionCommand = new DelegateCommand<object>(OnEditSalesProduction);
            ProductionOrderSelectedCommand = new DelegateCommand<object>(OnProductionOrderSelected);
            ShowSalesProductionDetailsCommand = new DelegateCommand<object>(OnShowSalesProductionDetails);

            _container = container;
            _productionOrderService = productionOrderService;        
        }

        private void OnLoad()
        {
        }

        protected sealed override void OnNew()
        {
            DialogParameters parameters = new DialogParameters();

            parameters.Add("mode", Mode.Create);
            parameters.Add("Source", "SalesProduction");
            // The dialog creates a production for the current sales line; on OK the returned
            // production is inserted at index 0 so it appears first.
            parameters.Add("SalesLine", _entity);

            if (_entity != null)
            _dialogService.ShowDialog("SalesProductionDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK) SalesProductionList.Insert(0, r.Parameters.GetValue<SalesProduction>("SalesProduction"));
            }, "CustomDialogWindow");
        }
        private void OnSalesProductionSelected()
        {
            // Clearing the view when nothing is selected empties the order grid instead of leaving
            // the previous production's orders.
            if (_selectedSalesProduction == null)
            {
                ProductionOrderCollection = null;
                return;
            }

            // Orders are reloaded on each selection and stored on the production itself, so
            // OnProductionOrderSelected updates the same collection the view shows.
            SelectedSalesProduction.ProductionOrderList = _productionOrderService.GetProductionOrdersBySalesProduction(_selectedSalesProduction);

            // GetDefaultView returns the default view of that list, and the filter is set right
            // after, so the grid only lists orders that pass ProductionOrderFilter.
            ProductionOrderCollection = CollectionViewSource.GetDefaultView(SelectedSalesProduction.ProductionOrderList);
            ProductionOrderCollection.Filter = ProductionOrderFilter;

            Nothing = false;
            // A fresh selection counts as unchanged, so navigating away right after does not
            // prompt.
            IsChanged = false;
        }
        private void OnEditSalesProduction(object parameter)
        {
            DialogParameters parameters = new DialogParameters();

            parameters.Add("mode", Mode.Edit);
            parameters.Add("Source", "SalesProduction");
            // Edit mode passes both the sales line and the production; the empty callback means
            // nothing from the dialog is merged back here.
            parameters.Add("SalesLine", _entity);
            parameters.Add("SalesProduction", parameter);

            if (parameter != null)
            _dialogService.ShowDialog("SalesProductionDialog", parameters, r =>
            {
            }, "CustomDialogWindow");
        }
        /// <summary>
        /// Opens the production with its orders in the SalesProductionDetails screen of the main region,
        /// through the region manager the sales order list passed on.
        /// </summary>
        private void OnShowSalesProductionDetails(object parameter)
        {
            // EntityCount 1 makes SalesProductionDetailsViewModel load the passed production
            // instead of showing its empty state.
            if (parameter != null)
                _regionManager.RequestNavigate("MainRegion", "SalesProductionDetails", new NavigationParameters
                {
                    { "Command", "Show" }, { "HashCode", GetHashCode() }, { "EntityCount", 1 }, { "SalesProduction", parameter }
                });
        }
        private void OnProductionOrderSelected(object parameter)
        {
            ProductionOrder productionOrder = (ProductionOrder) parameter;
            DialogParameters parameters = new DialogParameters();            

            if (productionOrder == null) return;
            
            // Orders with status CodeName "New" or "Created" only get an information message; any
            // other status opens the order in production mode.
            if (productionOrder.ProductionOrderStatus.CodeName.Equals("New") || productionOrder.ProductionOrderStatus.CodeName.Equals("Created"))
            {
                parameters.Add("Message", (string)Application.Current.Resources["Information.ProductionOrderNotOrdered"]);

                _dialogService.ShowDialog("InformationDialog", parameters, r =>  { } );

            } else
            {
                parameters.Add("mode", Mode.Edit);
                parameters.Add("HashCode", GetHashCode());
                parameters.Add("Source", "SalesProduction");
                parameters.Add("ProductionOrder", parameter);
                parameters.Add("Command", "Production");

                // On OK the returned order replaces every entry with the same ProductionOrderID in
                // the selected production's list; that list backs ProductionOrderCollection, so
                // the grid shows the change.
                _token = _dialogService.ShowManaged("ProductionOrderDialog", parameters, r =>
                {
                    if (r.Result == ButtonResult.OK)
                    {
                        DialogParameters passBack = r.Parameters;
                        // A missing list is created before the loop; being empty, it takes nothing
                        // from the returned order.
                        if (_selectedSalesProduction.ProductionOrderList == null)
                            _selectedSalesProduction.ProductionOrderList = new ObservableCollection<ProductionOrder>();

                        ProductionOrder returnedOrder = passBack.GetValue<ProductionOrder>("ProductionOrder");
                        for (int i = 0; i < _selectedSalesProduction.ProductionOrderList.Count; i++)
                        {
                            if (_selectedSalesProduction.ProductionOrderList[i].ProductionOrderID == returnedOrder.ProductionOrderID)
                            {
                                _selectedSalesProduction.ProductionOrderList[i] = returnedOrder;
                            }
                        }
                    }
                }, "CustomDialogWindow");
                _dialogService.Activate(_token);
            }
        }

        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            bool result = true;

            string _command = navigationContext.Parameters.GetValue<string>("Command");

            // Unsaved changes with any command other than Save ask for confirmation; ShowDialog
            // blocks until closed, so result holds the answer before continuationCallback runs.
            if (IsChanged && !_command.Equals("Save"))
            {
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);

                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            else if (_command.Equals("Save") )
            {
                // On Save, navigation is refused when the sales line's ValidateProperties returns
                // true.
                if (_entity.ValidateProperties())
                {
                    result = false;
                }
            }
            continuationCallback.Invoke(result);
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Cleared directly, without a change notification, so the check below picks the new
            // line's first production whenever it has one.
            _selectedSalesProduction = null;

            command = navigationContext.Parameters.GetValue<string>("Command");
            hashcode = navigationContext.Parameters.GetValue<int>("HashCode");
            // Kept for OnShowSalesProductionDetails, which navigates MainRegion with it.
            _regionManager = navigationContext.Parameters.GetValue<IRegionManager>("RegionManager"); 

            IsReadOnly = false;

            switch (command)
            {
                case "Show":
                    if (navigationContext.Parameters.GetValue<int>("EntityCount") == 0)
                    {
                        // The sales order list sends EntityCount 0 when it is empty;
                        // SalesProductionList keeps the previous productions while Nothing marks
                        // the view empty.
                        Nothing = true;
                        break;
                    }

                    Entity = navigationContext.Parameters.GetValue<SalesLine>("SalesLine");

                    ObservableCollection<SalesProduction> salesProductionList;

                    salesProductionList = _entityService.GetSalesProductionsBySalesLine(Entity);

                    // ToList makes a separate list only to call ForEach; the productions are the
                    // same objects, so those in SalesProductionList get the line's item as
                    // Product.
                    salesProductionList.ToList().ForEach(sp => sp.Product = Entity.Item);

                    if (_selectedSalesProduction == null && salesProductionList.Count > 0)
                        SelectedSalesProduction = salesProductionList[0];
                    
                    SalesProductionList = salesProductionList;

                    // Called directly because the selection was set in code; it loads the first
                    // production's orders, or clears the view when the line has no productions.
                    OnSalesProductionSelected();

                    Nothing = false;
                    break;
                default:
                    // Other commands return before IsChanged is reset.
                    return;
            }
            IsChanged = false;
        }

        /// <summary>
        /// A navigation that succeeded switches editing off; a failed one leaves IsEditable as it
        /// was.
        /// </summary>
        protected void selectionNavigationCallback(NavigationResult nr)
        {
            if (nr.Result == true)
            {
                IsEditable = false;
            }
        }
        /// <summary>
        /// A failed navigation sets IsEditable to true; a successful one leaves it unchanged.
        /// </summary>
        protected void saveNavigationCallback(NavigationResult nr)
        {
            if (nr.Result == false)
            {
                IsEditable = true;
            }
        }
    }
}
