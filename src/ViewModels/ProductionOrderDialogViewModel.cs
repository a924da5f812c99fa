/*
 * Drives the dialog that shows, edits or creates one production order. OnDialogOpened reads the
 * mode, the command, the caller's hash code and an optional order or sales production. An existing
 * order is reloaded from the service together with its product and sales production. Without one,
 * a new order entity is built, prefilled from the sales production when given. Picking a product
 * loads its routing steps, and choosing a step copies that step's process data onto the entity.
 * OnSave stores the order, closes the dialog with OK and only then publishes
 * ProductionOrderUpdatedEvent.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// One production order. "mode" READ shows the passed order, Edit edits it, NEW and ADD create one for a product chosen
    /// in ProductLookupDialog, Create one for the passed "SalesProduction"; a new order takes a step of the product's
    /// routing. Save closes OK with the saved order as "ProductionOrder"; "Command" QualityCheck opens the order's inspection.
    /// </summary>
    public class ProductionOrderDialogViewModel : DetailDialogViewModelBase<ProductionOrder, IProductionOrderService>
    {
        private IDialogService _dialogService;
        private IEventAggregator _eventAggregator;
        private ILoginUser _loginUser;
        private ISalesProductionService _salesProductionService;
        private ISalesLineProcessAttributeService _salesLineProcessAttributeService;
        private IProductManufacturingProcessService _productManufacturingProcessService;
        private ICodeService _codeService;
        /// <summary>
        /// This is the opening list's hash code, sent back unchanged in the update event after a
        /// save.
        /// </summary>
        private int _hashCode;
        /// <summary>
        /// Read in OnDialogOpened and acted on only in OnLoad.
        /// </summary>
        private string _command;
        private bool _isEditable;
        private Product _product;
        private SalesProduction _salesProduction;
        private SalesLineProcessAttribute _salesLineProcessAttribute;
        private ObservableCollection<ProductManufacturingProcess> _productManufacturingProcessList;
        private ProductManufacturingProcess _selectedProcess;

        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand ProductLookupCommand { get; private set; }
        public DelegateCommand EquipmentCommand { get; private set; }
        public DelegateCommand WorkerCommand { get; private set; }
        public DelegateCommand WoodPatternCommand { get; private set; }
        public DelegateCommand<string> ImageCommand { get; private set; }
        public DelegateCommand ReportCommand { get; private set; }
        public DelegateCommand InventTransCommand { get; private set; }
        public DelegateCommand QualityCheckCommand { get; private set; }

        /// <summary>
        /// This is the shared status list. A new order finds its "New" status here by name, and a
        /// missing name leaves the status null.
        /// </summary>
        public ObservableCollection<Code> ProductionOrderStatuses { get; private set; }

        public bool IsEditable
        {
            get { return _isEditable; }
            set { SetProperty(ref _isEditable, value); }
        }

        public Product Product
        {
            get { return _product; }
            set { SetProperty(ref _product, value); }
        }

        public SalesProduction SalesProduction
        {
            get { return _salesProduction; }
            set { SetProperty(ref _salesProduction, value); }
        }

        public SalesLineProcessAttribute SalesLineProcessAttribute
        {
            get { return _salesLineProcessAttribute; }
            set { SetProperty(ref _salesLineProcessAttribute, value); }
        }

        /// <summary>The product's routing steps a new order is made for.</summary>
        public ObservableCollection<ProductManufacturingProcess> ProductManufacturingProcessList
        {
            get { return _productManufacturingProcessList; }
            set { SetProperty(ref _productManufacturingProcessList, value); }
        }

        public ProductManufacturingProcess SelectedProcess
        {
            get { return _selectedProcess; }
            set
            {
                // A null value is stored but leaves the order's process fields as they were.
                SetProperty(ref _selectedProcess, value);
                if (value == null)
                    return;
                // OnSave requires ManufacturingProcess to be set, and OnQualityCheck chooses the
                // inspection type from IsLastProcess, so both depend on picking a step here.
                Entity.ManufacturingProcess = value.ManufacturingProcess;
                Entity.ProcessOrder = value.ProcessOrder;
                Entity.IsLastProcess = value.IsLastProcess;
                Entity.SpecialNotes = value.SpecialNotes;
            }
        }

        public ProductionOrderDialogViewModel(IProductionOrderService productionOrderService, IDialogService dialogService, IEventAggregator eventAggregator,
            ILoginUser loginUser, ISalesProductionService salesProductionService, ISalesLineProcessAttributeService salesLineProcessAttributeService,
            IProductManufacturingProcessService productManufacturingProcessService, ICodeService codeService, ProductionOrderStatusCodes productionOrderStatusCodes)
            : base(productionOrderService)
        {
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            _loginUser = loginUser;
            _salesProductionService = salesProductionService;
            _salesLineProcessAttributeService = salesLineProcessAttributeService;
            _productManufacturingProcessService = productManufacturingProcessService;
            _codeService = codeService;
            ProductionOrderStatuses = productionOrderStatusCodes.ListOfCodes;

            SaveCommand = new DelegateCommand(OnSave);
            ProductLookupCommand = new DelegateCommand(OnProductLookup);
            // The equipment and worker lists open with Mode SelectOne. Only an OK result changes
            // the entity, so Cancel keeps the earlier choice.
            EquipmentCommand = new DelegateCommand(() => _dialogService.ShowDialog("EquipmentListDialog", SelectOne(), r =>
            {
                if (r.Result == ButtonResult.OK) Entity.ProductionEquipment = r.Parameters.GetValue<Equipment>("SelectedEquipment");
            }));
            WorkerCommand = new DelegateCommand(() => _dialogService.ShowDialog("WorkerListDialog", SelectOne(), r =>
            {
                if (r.Result == ButtonResult.OK) Entity.AssignedTo = r.Parameters.GetValue<Worker>("SelectedWorker");
            }));
            WoodPatternCommand = new DelegateCommand(() => _dialogService.ShowDialog("WoodPatternLookupDialog", new DialogParameters(), r =>
            {
                if (r.Result == ButtonResult.OK) Entity.WoodPattern = r.Parameters.GetValue<WoodPattern>("SelectedWoodPattern");
            }));
            ImageCommand = new DelegateCommand<string>(OnImage);
            ReportCommand = new DelegateCommand(() => Show("ProductionOrderReportDialog", "ProductionOrder", Entity));
            // Passes the Product property, which SetProduct or the reload of an existing order
            // fills. A new order with no product chosen yet passes null.
            InventTransCommand = new DelegateCommand(() => Show("ProdInventTransDialog", "Product", Product));
            QualityCheckCommand = new DelegateCommand(OnQualityCheck);

            Title = (string)Application.Current.Resources["Title.ProductionOrder"];
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            Mode mode = parameters.GetValue<Mode>("mode");
            _command = parameters.GetValue<string>("Command");
            _hashCode = parameters.GetValue<int>("HashCode");
            SalesProduction = parameters.GetValue<SalesProduction>("SalesProduction");
            ProductionOrder productionOrder = parameters.GetValue<ProductionOrder>("ProductionOrder");
            // Every mode except READ can be edited, including NEW, ADD and Create.
            IsEditable = mode != Mode.READ;

            if (productionOrder != null)
            {
                // A fresh copy, so that a cancelled edit leaves the caller's row as it was.
                Product product;
                Entity = _service.GetProductionOrderByID(productionOrder.ProductionOrderID, out product);
                Product = product;
                // For an existing order the sales production is looked up from the order and
                // replaces any passed one.
                SalesProduction = _salesProductionService.GetSalesProductionByProductionOrderID(productionOrder.ProductionOrderID);
            }
            else
            {
                // OnSave later tells a new order from a stored one by ProductionOrderID 0.
                Entity = new ProductionOrder
                {
                    Action = ListAction.Insert,
                    OrderedDate = DateTime.Today,
                    ProductionOrderStatus = ProductionOrderStatuses.ToList().Find(c => c.CodeName == "New")
                };
                if (SalesProduction != null)
                {
                    Entity.DueDate = SalesProduction.DueDate;
                    Entity.Qty = SalesProduction.QtyRequested;
                    // This also loads the routing steps. Without a sales production, the product
                    // comes from ProductLookupCommand instead.
                    SetProduct(SalesProduction.Product);
                }
            }
            // This runs on both paths, so an existing order linked to a sales line also gets that
            // line's process attributes.
            if (SalesProduction?.SalesLine != null)
                SalesLineProcessAttribute = _salesLineProcessAttributeService.GetSalesLineProcessAttributesBySalesLineID(SalesProduction.SalesLine);
        }

        protected override void OnLoad()
        {
            // OnLoad runs after OnDialogOpened has set Entity, which OnQualityCheck reads, so a
            // QualityCheck command opens the inspection as soon as the dialog loads.
            if (_command == "QualityCheck")
                OnQualityCheck();
        }

        private void SetProduct(Product product)
        {
            Product = product;
            // Replaces the step list. The selected step and the fields it copied onto the entity
            // are not cleared here.
            ProductManufacturingProcessList = _productManufacturingProcessService.GetProductManufacturingProcesses(product);
        }

        private void OnProductLookup()
        {
            _dialogService.ShowDialog("ProductLookupDialog", new DialogParameters(), r =>
            {
                // Only an OK result changes the product. Cancel keeps the current product and its
                // steps.
                if (r.Result == ButtonResult.OK)
                    SetProduct(r.Parameters.GetValue<Product>("SelectedProduct"));
            });
        }

        private static DialogParameters SelectOne()
        {
            DialogParameters parameters = new DialogParameters();
            // The equipment and worker lists read this "Mode" entry.
            parameters.Add("Mode", "SelectOne");
            return parameters;
        }

        private void Show(string dialogName, string key, object value)
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add(key, value);
            // Shows the dialog with a single parameter and ignores its result.
            _dialogService.ShowDialog(dialogName, parameters, r => { });
        }

        /// <summary>The order's photos of the FileAttachType code of that name (Joint, Packing).</summary>
        private void OnImage(string fileAttachTypeName)
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add("ProductionOrderID", Entity.ProductionOrderID);
            // All FileAttachType codes are fetched on each call and matched by exact name. If
            // nothing matches, null is passed.
            parameters.Add("FileAttachType", _codeService.GetCodes("FileAttachType", null).ToList().Find(c => c.CodeName == fileAttachTypeName));
            _dialogService.ShowDialog("ProductionOrderImageViewDialog", parameters, r => { });
        }

        /// <summary>The order's inspection: the production inspection for the last process, else the in-production one.</summary>
        private void OnQualityCheck()
        {
            // Without a quality check list there is nothing to inspect, so the command does
            // nothing.
            if (Entity.QualityCheckList == null)
                return;
            DialogParameters parameters = new DialogParameters();
            parameters.Add("ProductionOrder", Entity);
            parameters.Add("QualityCheckList", Entity.QualityCheckList);
            // IsLastProcess comes from the chosen routing step or from the reloaded order.
            parameters.Add("QualityCheckType", Entity.IsLastProcess ? "ProductionQI" : "InProductionQI");
            // The inspection gets the entity itself, not a copy, and its result is ignored.
            _dialogService.ShowDialog("ProductionNonConformityDialog", parameters, r => { }, "CustomDialogWindow");
        }

        /// <summary>A new order needs its routing step. The caller gets the order first, then the lists reload.</summary>
        private void OnSave()
        {
            // Without a routing step the save is skipped and the dialog stays open with no
            // message.
            if (Entity.ManufacturingProcess == null)
                return;
            // The action is fixed before the save, and the order's ID is read after it for the
            // event, so a new order is reported as NEW.
            string action = Entity.ProductionOrderID == 0 ? "NEW" : "Update";
            // SalesProductionID is null when no sales production was passed or loaded.
            _service.SaveProductionOrder(Entity, SalesProduction?.SalesProductionID, Product.ProductID, _loginUser);
            if (action == "NEW")
                SalesProduction?.ProductionOrderList?.Add(Entity);

            DialogParameters parameters = new DialogParameters();
            parameters.Add("ProductionOrder", Entity);
            RaiseRequestClose(new DialogResult(ButtonResult.OK, parameters));
            // The event carries the action text, the saved order's ID and the opening list's hash
            // code.
            _eventAggregator.GetEvent<ProductionOrderUpdatedEvent>().Publish(new EventArgsStrInt(action, Entity.ProductionOrderID, _hashCode));
        }
    }
}
