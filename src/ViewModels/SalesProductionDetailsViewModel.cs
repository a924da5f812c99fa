/*
 * Shows one sales production with its production orders and lets the user open or create orders
 * through dialogs. Navigation with Command "Show" hands in the production, whose order list is
 * then loaded from the production order service; an entity count of 0 marks the view as empty
 * instead. Selecting an order opens a managed ProductionOrderDialog and, on OK, swaps the returned
 * order into the list by ID. Leaving the view goes through ConfirmNavigationRequest, which checks
 * unsaved changes and validation.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class SalesProductionDetailsViewModel : ListDetailsViewModelBase<SalesProduction, IProductionOrderService> 
            , INavigationAware, IConfirmNavigationRequest
    {
        private IDialogService _dialogService;
        private WindowToken _token;

        /// <summary>
        /// Bound to an order in the list; its parameter is the production order handed to the
        /// dialog.
        /// </summary>
        public DelegateCommand<object> SelectItemCommand { get; private set; }

        public SalesProductionDetailsViewModel(IProductionOrderService productionOrderService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService)
            : base(productionOrderService, loginUser, ea)
        {
            _dialogService = dialogService;

            SelectItemCommand = new DelegateCommand<object>(OnSelectItem);
        }

        private void OnSelectItem(object parameter)
        {
            DialogParameters parameters = new DialogParameters();

            parameters.Add("mode", Mode.Edit);
            parameters.Add("HashCode", GetHashCode());
            parameters.Add("Source", "ProductionOrder");
            parameters.Add("ProductionOrder", parameter);
            parameters.Add("Command", "Production");

            // The managed dialog's token is kept in _token and passed to Activate right after
            // showing, which brings the dialog window forward.
            _token = _dialogService.ShowManaged("ProductionOrderDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    DialogParameters passBack = r.Parameters;
                    // Creates the list when missing so the loop has something to walk; a new empty
                    // list gets nothing, because entries are only replaced, never added.
                    if (Entity.ProductionOrderList == null)
                        Entity.ProductionOrderList = new ObservableCollection<ProductionOrder>();

                    ProductionOrder returnedOrder = passBack.GetValue<ProductionOrder>("ProductionOrder");
                    // Every entry with the returned ProductionOrderID is overwritten in place,
                    // e.g. a returned order 12 replaces the item with ID 12; an ID not in the list
                    // changes nothing.
                    for (int i = 0; i < Entity.ProductionOrderList.Count; i++)
                    {
                        if (Entity.ProductionOrderList[i].ProductionOrderID == returnedOrder.ProductionOrderID)
                        {
                            Entity.ProductionOrderList[i] = returnedOrder;
                        }
                    }
                }
            }, "CustomDialogWindow");
            _dialogService.Activate(_token);
        }

        #region overrideds

        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            bool result = true;

            string command = navigationContext.Parameters.GetValue<string>("Command");

            // Unsaved changes with any command other than Save ask the user first; ShowDialog is
            // modal, so result already holds the answer when continuationCallback runs.
            if (IsChanged && !command.Equals("Save"))
            {
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);

                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            else if (command.Equals("Save"))
            {
                // On Save, navigation is refused when ValidateProperties returns true.
                if (_entity.ValidateProperties())
                {
                    result = false;
                }
            }
            continuationCallback.Invoke(result);
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            string command = navigationContext.Parameters.GetValue<string>("Command");

            IsReadOnly = false;

            switch (command)
            {
                case "Show":
                    // A count of 0 means no production to show; Nothing flags the empty state and
                    // Entity keeps its previous value.
                    if (navigationContext.Parameters.GetValue<int>("EntityCount") == 0)
                    {
                        Nothing = true;
                        break;
                    }

                    Entity = navigationContext.Parameters.GetValue<SalesProduction>("SalesProduction");

                    // Orders are fetched fresh on every Show rather than taken from the passed
                    // production.
                    Entity.ProductionOrderList = _entityService.GetProductionOrdersBySalesProduction(Entity);

                    Nothing = false;
                    break;
                default:
                    // Unknown commands return before the IsChanged reset below.
                    return;
            }
            IsChanged = false;
        }
        protected sealed override void OnNew()
        {
            DialogParameters parameters = new DialogParameters();

            parameters.Add("mode", Mode.Create);
            parameters.Add("Source", "SalesProduction");
            parameters.Add("SalesProduction", _entity);


            // Create mode opens only with a production loaded; the callback ignores the result, so
            // the order list is not updated when the dialog closes.
            if (_entity != null)
                _dialogService.ShowDialog("ProductionOrderDialog", parameters, r =>
                {
                }, "CustomDialogWindow");
        }

        protected sealed override void OnDelete() { }
        protected sealed override void OnRefresh() { }

        #endregion overrideds
    }
}
