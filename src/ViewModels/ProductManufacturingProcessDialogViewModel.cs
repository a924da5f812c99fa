/*
 * Edits the manufacturing steps of one product inside a Prism dialog, together with each step's
 * operating conditions, material consumption and quality checklist. The view's loaded command asks
 * the service for the product's step rows, and the user changes them through picker dialogs and
 * selection-based deletes. Each edit changes an Action flag instead of writing to storage, marks
 * every row and child row IsInitialized, and rebuilds a collection view that hides Delete-flagged
 * rows. Save checks that ProcessOrder values are unique and that exactly one step is the last
 * process among rows not flagged Delete, then passes the whole list, Delete-flagged rows included,
 * to the service. _productManufacturingProcessList is the shared state: it is the source of every
 * step view, the input to validation and the payload of the save. Cancel reloads it from the
 * service after an optional confirmation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// Dialog view model that edits a product's manufacturing steps, the operating conditions and
    /// material consumption of each step, and the quality checklist assigned to each step. Nothing
    /// is written back until OnSave passes its checks; until then every row only carries an Action
    /// flag (Insert, Update, None, Delete) that tells the service what to do with it.
    /// </summary>
    public class ProductManufacturingProcessDialogViewModel : SelfEnableDetailsViewModelBase<Product, IProductManufacturingProcessService>, IDialogAware
    {

        #region IDialogAware members
        /// <summary>
        /// Raised by RaiseRequestClose; the Prism dialog host subscribes to it to close the window
        /// with the given result.
        /// </summary>
        public event Action<IDialogResult> RequestClose;
        public DelegateCommand<string> CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<string>(CloseDialog));

        /// <summary>
        /// Maps the command parameter without regard to case: "true" gives OK, "false" gives
        /// Cancel, and anything else, null included, gives None. For example, "True" lowercases to
        /// "true" and closes with OK.
        /// </summary>
        protected virtual void CloseDialog(string parameter)
        {
            var result = ButtonResult.None;
            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
            }
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;
            RaiseRequestClose(new DialogResult(result));
        }

        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            // The null-conditional call makes raising the event a no-op when no host has
            // subscribed.
            RequestClose?.Invoke(dialogResult);
        }

        /// <summary>
        /// Closing is never vetoed here, even when IsChanged is set; only OnCancel asks for
        /// confirmation before edits are thrown away.
        /// </summary>
        public virtual bool CanCloseDialog() => true;

        public virtual void OnDialogClosed() { }

        /// <summary>
        /// Reads the values passed by whoever opened the dialog. Entity is the product whose steps
        /// are loaded, and OnNew assigns it as ManufacturedProduct on new step rows, so it must be
        /// supplied before the loaded command runs.
        /// </summary>
        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            // Message is a plain auto-property with no change notification, so a binding only sees
            // it if it reads the value after this assignment.
            Message = parameters.GetValue<string>("message");
            _mode = parameters.GetValue<Mode>("mode");
            Entity = parameters.GetValue<Product>("Product");
            _hashcode = parameters.GetValue<int>("HashCode");
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the dialog service and the two injected code tables, then binds every command to
        /// its handler. Title is read from the WPF application resources, so Application.Current
        /// must exist when the view model is constructed.
        /// </summary>
        public ProductManufacturingProcessDialogViewModel(IProductManufacturingProcessService productManufacturingProcessService,
            ILoginUser loginUser, IEventAggregator ea,
            IDialogService dialogService, ProcessAttributeCodes processAttributeCodes, UnitPeriodCodes unitPeriodCodes)
            : base(productManufacturingProcessService, loginUser, ea)
        {
            _dialogService = dialogService;
            _unitPeriodCodes = unitPeriodCodes;
            // Its ListOfCodes supplies the value choices for every operating condition created in
            // OnAddProcessAttribute.
            _processAttributeCodes = processAttributeCodes;
            LoadedCommand = new DelegateCommand(OnLoad);
            NewCommand = new DelegateCommand(OnNew);
            DeleteCommand = new DelegateCommand(OnDelete);
            RefreshCommand = new DelegateCommand(OnRefresh);

            // These commands take the step row they act on as an object parameter, and every
            // handler casts it to ProductManufacturingProcess.
            AddProcessAttributeCommand = new DelegateCommand<object>(OnAddProcessAttribute);
            DeleteProcessAttributeCommand = new DelegateCommand<object>(OnDeleteProcessAttribute);
            AddProductionBOMCommand = new DelegateCommand<object>(OnAddProductionBOM);
            DeleteProductionBOMCommand = new DelegateCommand<object>(OnDeleteProductionBOM);
            QualityCheckListLookupCommand = new DelegateCommand<object>(OnQualityCheckListLookup);
            Title = (string)Application.Current.Resources["Title.ProductManufacturingProcesses"];

        }
        #endregion

        #region Load
        /// <summary>
        /// Fetches the product's steps, puts the dialog into read-only unchanged mode, marks all
        /// rows initialized, and exposes a fresh view over the new list.
        /// </summary>
        protected void OnLoad()
        {
            IsChanged = false;
            ProductManufacturingProcessList = _entityService.GetProductManufacturingProcesses(_entity);
            Nothing = false;
            IsReadOnly = true;
            // IsChanged is cleared a second time after the list and the mode flags are assigned,
            // so the dialog starts out unchanged whatever those setters do.
            IsChanged = false;
            // Has to follow the list assignment because it walks ProductManufacturingProcessList.
            // It also walks each row's ProcessAttributeList and ProductionBOMList.
            SetInitialization();
            // A new CollectionViewSource produces an independent view. Assigning it through the
            // property raises change notification, so the grid rebinds to the new list.
            ProductManufacturingProcessCollection = new CollectionViewSource()
            {
                Source = ProductManufacturingProcessList
            }.View;
        }
        #endregion

        #region Save
        /// <summary>
        /// Runs two checks in order, duplicate process order first and the last-process rule
        /// second, and shows an information dialog for the first one that fails. Only when both
        /// pass is the list sent to the service. A failed check leaves IsChanged and IsReadOnly as
        /// they were, so the user can correct the rows and save again.
        /// </summary>
        protected sealed override void OnSave()
        {
            // Groups the rows not flagged Delete by ProcessOrder (a removed step no longer counts).
            var dup =
                from l in _productManufacturingProcessList
                where l.Action != ListAction.Delete
                group l by l.ProcessOrder
                into g
                where g.Count() > 1
                select g.Key;
            // For example, with non-deleted steps ordered 10, 20 and 20, group 20 has two members,
            // so the message is shown and nothing is saved. If one of the 20s is flagged Delete,
            // group 20 has one member and the check passes.
            if (dup.ToList().Count > 0)
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.DuplicatedProcessOrder"];
                parameters.Add("Message", message);

                _dialogService.ShowDialog("InformationDialog", parameters, r => { });
            }
            else if (_productManufacturingProcessList.Any(pmp => pmp.IsLastProcess && pmp.Action != ListAction.Delete) == false ||
                    _productManufacturingProcessList.Where(g => g.IsLastProcess && g.Action != ListAction.Delete).ToList().Count > 1)
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.ErrorInLastProcess"];
                parameters.Add("Message", message);

                _dialogService.ShowDialog("InformationDialog", parameters, r => { });
            }
            else
            {
                // The full list goes to the service, Delete-flagged rows included, so the service
                // can act on each row's Action flag.
                _entityService.UpdateProductManufacturingProcesses(_entity,_productManufacturingProcessList,_loginUser);
                // The list is not reloaded after saving, so the rows keep the Action flags they
                // had when they were sent.
                IsReadOnly = true;
                IsChanged = false;
                Nothing = false;
            }
        }

        /// <summary>
        /// Discards edits by reloading the rows from the service, running the same steps as OnLoad.
        /// </summary>
        protected sealed override void OnCancel()
        {
            // Starts true, so when no confirmation is needed the reload goes ahead directly.
            bool performAction = true;
            // Asks for confirmation whenever anything is changed, or whenever the product itself
            // is flagged None, Insert or Delete.
            if (IsChanged || (Entity != null && (Entity.Action == ListAction.None || Entity.Action == ListAction.Insert || Entity.Action == ListAction.Delete)))
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Question.ProceedEvenDataChanged"];
                parameters.Add("Message", message);

                // performAction is only read after ShowDialog returns, so this relies on
                // ShowDialog being modal and running the callback before it returns.
                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    // Only an explicit Yes goes on to discard the edits; No or closing the
                    // confirmation dialog aborts.
                    if (r.Result != ButtonResult.Yes)
                        performAction = false; // Abort.

                });
            }
            if (performAction)
            {
                // Replacing the list drops every added row and every flag change held by the old
                // collection.
                ProductManufacturingProcessList = _entityService.GetProductManufacturingProcesses(_entity);
                Nothing = false;
                IsReadOnly = true;
                IsChanged = false;
                SetInitialization();
                ProductManufacturingProcessCollection = new CollectionViewSource()
                {
                    Source = ProductManufacturingProcessList
                }.View;
            }
        }
        #endregion

        #region ProductManufacturingProcess

        /// <summary>
        /// Exposes the code table injected in the constructor for bindings. The setter raises
        /// change notification through SetProperty.
        /// </summary>
        public UnitPeriodCodes UnitPeriodCodes
        {
            get { return _unitPeriodCodes; }
            set { this.SetProperty(ref _unitPeriodCodes, value); }
        }

        /// <summary>
        /// The step list that save sends and that every step view uses as its source. It still
        /// holds Delete-flagged rows, which only the views' filters hide.
        /// </summary>
        public ObservableCollection<ProductManufacturingProcess> ProductManufacturingProcessList
        {
            get { return _productManufacturingProcessList; }
            set { this.SetProperty(ref _productManufacturingProcessList, value); }
        }
        public ProductManufacturingProcess SelectedItem
        {
            get { return _selectedItem; }
            set { this.SetProperty(ref _selectedItem, value); }
        }

        /// <summary>
        /// The view the grid binds to. Handlers replace it with a new view after a structural
        /// change instead of refreshing it.
        /// </summary>
        public ICollectionView ProductManufacturingProcessCollection
        {
            get { return _productManufacturingProcessCollection; }
            set { this.SetProperty(ref _productManufacturingProcessCollection, value); }
        }

        /// <summary>
        /// These three filters keep every row unless it is flagged Delete. Each is attached only to
        /// a view whose source holds its row type, because the as-cast is followed directly by
        /// member access.
        /// </summary>
        private bool Filter(object productManufacturingProcess)
        {
            if ((productManufacturingProcess as ProductManufacturingProcess).Action == ListAction.Delete) return false;
            return true;
        }
        private bool BomFilter(object productionBOM)
        {
            if ((productionBOM as ProductionBOMConsumption).Action == ListAction.Delete) return false;
            return true;
        }
        private bool AttributeFilter(object processAttribute)
        {
            if ((processAttribute as ProductManufacturingProcessAttribute).Action == ListAction.Delete) return false;
            return true;
        }
        #endregion

        #region Command
        public string Message { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Bound in the constructor, and only the constructor assigns them because the setters are
        /// private.
        /// </summary>
        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand NewCommand { get; private set; }
        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand RefreshCommand { get; private set; }
        public DelegateCommand<object> AddProcessAttributeCommand { get; private set; }
        public DelegateCommand<object> DeleteProcessAttributeCommand { get; private set; }
        public DelegateCommand<object> AddProductionBOMCommand { get; private set; }
        public DelegateCommand<object> DeleteProductionBOMCommand { get; private set; }
        public DelegateCommand<object> QualityCheckListLookupCommand { get; private set; }

        #region ProductManufacturing Process

        /// <summary>
        /// Offers a picker whose Filters are the processes of the current non-deleted steps. On OK,
        /// each picked process is matched to existing rows by ManufacturingProcessID: a match is
        /// flagged Update, and anything without a match becomes a new Insert row pointing at
        /// Entity.
        /// </summary>
        public void OnNew()
        {
            var parameters = new DialogParameters();
            var filters = _productManufacturingProcessList.Where(pmp => pmp.Action != ListAction.Delete)
                    .Select(pmp => pmp.ManufacturingProcess).ToList();
            parameters.Add("Filters", filters);
            _dialogService.ShowDialog("ManufacturingProcessDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    var parms = r.Parameters;
                    // Creates the list through the field, which raises no change notification. The
                    // later Add goes through the property, which returns this same collection.
                    if (_productManufacturingProcessList == null) _productManufacturingProcessList = new ObservableCollection<ProductManufacturingProcess>();
                    var manufacturingProcessList = parms.GetValue<List<ManufacturingProcess>>("SelectedManufacturingProcesses");
                    // Example: rows exist for process 1 (None) and process 2 (Delete), and the
                    // user picks 2 and 3. Row 2 becomes Update, so the filter shows it again; a
                    // new Insert row is added for 3; row 1 keeps None.
                    foreach (var mp in manufacturingProcessList)
                    {
                        var found = false;                 
                        foreach (var item in _productManufacturingProcessList)
                        {
                            if (item.ManufacturingProcess.ManufacturingProcessID == mp.ManufacturingProcessID)
                            {
                                found = true;
                                item.Action = ListAction.Update;
                            }
                        }
                        if (found == false)
                        {
                            var productManufacturingProcess = new ProductManufacturingProcess()
                            {
                                Action = ListAction.Insert,
                                ManufacturingProcess = mp,
                                ManufacturedProduct = Entity,
                            };
                            ProductManufacturingProcessList.Add(productManufacturingProcess);
                        }
                        found = false;
                    }
                    SetInitialization();
                    // The view is rebuilt with the Delete filter so that added or restored rows
                    // appear.
                    ProductManufacturingProcessCollection = new CollectionViewSource()
                    {
                        Source = ProductManufacturingProcessList
                    }.View;
                    ProductManufacturingProcessCollection.Filter = Filter;
                    // Raises PropertyChanged under the name DetailList so that anything listening
                    // for that name re-reads it.
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
                }
            });    
        }

        /// <summary>
        /// Acts only on rows whose IsSelected is set. When none are selected it shows a message and
        /// changes nothing.
        /// </summary>
        public void OnDelete()
        {
            if (ProductManufacturingProcessList.Any(mt => mt.IsSelected) == false)
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.NotSelected"];
                parameters.Add("Message", message);

                _dialogService.ShowDialog("InformationDialog", parameters, r => { });
                return;
            }

            // Iterates backwards because Remove shifts later items down. Going forward over [A, B,
            // C] and removing B would move C to index 1, and the loop would skip it.
            for (int i = this.ProductManufacturingProcessList.Count - 1; i >= 0; i--)
            {
                ProductManufacturingProcess productManufacturingProcess = this.ProductManufacturingProcessList[i];
                if (productManufacturingProcess.IsSelected)
                {

                    // Rows that already exist in storage (Update or None) are only flagged
                    // Delete, so the save can remove them. New rows were never saved, so they are
                    // simply dropped. Child rows get the same treatment, but only Update children
                    // are flagged; None children keep their flag.
                    if (productManufacturingProcess.Action == ListAction.Update || productManufacturingProcess.Action == ListAction.None)
                    {
                        productManufacturingProcess.Action = ListAction.Delete;
                        // Clearing IsSelected means the hidden row is not counted by the
                        // Any(IsSelected) check, or acted on, in later delete calls.
                        productManufacturingProcess.IsSelected = false;
                        // Backwards again, because Insert children are removed from the list while
                        // it is being walked.
                        for (int j = productManufacturingProcess.ProcessAttributeList.Count - 1; j >= 0; j--)
                        {
                            ProductManufacturingProcessAttribute pa = productManufacturingProcess.ProcessAttributeList[j];
                            if (pa.Action == ListAction.Update)
                            {
                                pa.Action = ListAction.Delete;
                            }
                            else if (pa.Action == ListAction.Insert)
                            {
                                productManufacturingProcess.ProcessAttributeList.Remove(pa);
                            }
                        }
                        for (int j = productManufacturingProcess.ProductionBOMList.Count - 1; j >= 0; j--)
                        {
                            ProductionBOMConsumption productionBOM = productManufacturingProcess.ProductionBOMList[j];
                            if (productionBOM.Action == ListAction.Update)
                            {
                                productionBOM.Action = ListAction.Delete;
                            }
                            else if (productionBOM.Action == ListAction.Insert)
                            {
                                productManufacturingProcess.ProductionBOMList.Remove(productionBOM);
                            }
                        }
                    }
                    else if (productManufacturingProcess.Action == ListAction.Insert)
                    {
                        ProductManufacturingProcessList.Remove(productManufacturingProcess);
                    }
                }
            }

            SetInitialization();
            ProductManufacturingProcessCollection = new CollectionViewSource()
            {
                Source = ProductManufacturingProcessList
            }.View;
            // With the Delete filter on the new view, the flagged rows disappear from the grid but
            // stay in the list for the save.
            ProductManufacturingProcessCollection.Filter = Filter;
        }
        #endregion

        #region ProcessAttribute
        /// <summary>
        /// Opens the dialog window and Add new 'Operating conditions' into the list
        /// </summary>
        /// <param name="productManufacturingProcess"></param>
        /// 
        private void OnAddProcessAttribute(object productManufacturingProcess)
        {
            var parameters = new DialogParameters();
           _dialogService.ShowDialog("ProcessAttributeDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    var parms = r.Parameters;

                    if ((productManufacturingProcess as ProductManufacturingProcess).ProcessAttributeList == null)
                        (productManufacturingProcess as ProductManufacturingProcess).ProcessAttributeList = new ObservableCollection<ProductManufacturingProcessAttribute>();

                    var codeTypeList = parms.GetValue<List<CodeType>>("SelectedCodeTypes");
                    foreach (var codeType in codeTypeList)
                    {
                        var found = false;
                        foreach (var item in ((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeList)
                        {
                            // Matches on CodeTypeID. A stored condition that is picked again is
                            // revived as Update instead of being duplicated; an unsaved one stays New.
                            if (item.SubCodeType.CodeTypeID == codeType.CodeTypeID)
                            {
                                found = true;
                                if (item.Action != ListAction.Insert) item.Action = ListAction.Update;
                            }
                        }
                        if (found == false)
                        {
                            // Each new condition gets its own CollectionViewSource over the shared
                            // ListOfCodes. Its filter therefore narrows only this condition's
                            // value choices, not those of other conditions that share the code
                            // list.
                            var productManufacturingProcessAttribute = new ProductManufacturingProcessAttribute()
                            {
                                Action = ListAction.Insert,
                                SubCodeType = codeType,
                                ProcessAttributeValues = new CollectionViewSource()
                                {
                                    Source = _processAttributeCodes.ListOfCodes
                                }.View
                            };
                            productManufacturingProcessAttribute.ProcessAttributeValues.Filter = productManufacturingProcessAttribute.Filter;
                            (productManufacturingProcess as ProductManufacturingProcess).ProcessAttributeList.Add(productManufacturingProcessAttribute);
                        }
                        found = false;
                    }
                    // SetInitialization walks every step, not only the one being edited.
                    SetInitialization();
                    (productManufacturingProcess as ProductManufacturingProcess).ProcessAttributeCollection = new CollectionViewSource()
                    {
                        Source = (productManufacturingProcess as ProductManufacturingProcess).ProcessAttributeList
                    }.View;
                    ((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeCollection.Filter = AttributeFilter;
                    // The condition view is rebuilt with AttributeFilter so that added and
                    // restored conditions show while Delete-flagged ones stay hidden.
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
                }
            });
        }

        /// <summary>
        /// Applies the same delete rules as OnDelete to one step's conditions: stored rows are
        /// flagged Delete, unsaved rows are removed, and nothing happens when no row is selected.
        /// </summary>
        private void OnDeleteProcessAttribute(object productManufacturingProcess)
        {
            //Check if anything is checked before proceeding to delete
            if (((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeList.Any(mt => mt.IsSelected) == false)
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.NotSelected"];
                parameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", parameters, r => { });
                return;
            }
            // Backwards for the same reason as in OnDelete: Insert rows are removed while the list
            // is being walked.
            for (int i = ((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeList.Count - 1; i >= 0; i--)
            {
                ProductManufacturingProcessAttribute pa = ((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeList[i];
                if (pa.IsSelected)
                {
                    // Stored rows (Update or None) are flagged Delete; new rows are dropped.
                    if (pa.Action == ListAction.Update || pa.Action == ListAction.None)
                    {
                        pa.Action = ListAction.Delete;
                        // Cleared so the hidden condition is not picked up by the next delete's
                        // IsSelected check.
                        pa.IsSelected = false;
                    }
                    else if (pa.Action == ListAction.Insert)
                    {
                        ((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeList.Remove(pa);
                    }
                }
            }

            // Rebuilds only this step's condition view, while SetInitialization still covers every
            // step.
            SetInitialization();
            ((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeCollection = new CollectionViewSource()
            {
                Source = (productManufacturingProcess as ProductManufacturingProcess).ProcessAttributeList
            }.View;
            ((ProductManufacturingProcess)productManufacturingProcess).ProcessAttributeCollection.Filter = AttributeFilter;
        }
        #endregion

        #region ProductionBOMConsumption

        /// <summary>
        /// Passes the products of the step's non-deleted consumption rows to the picker as Filters.
        /// On OK, each returned row is matched to an existing one by ProductID; a match is updated,
        /// and anything without a match is added.
        /// </summary>
        private void OnAddProductionBOM(object productManufacturingProcess)
        {
            var parameters = new DialogParameters();
            var filters = ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMList.Where(p => p.Action != ListAction.Delete).Select(p => p.Product).ToList();
            parameters.Add("Filters", filters);
            _dialogService.ShowDialog("ProductionBOMDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    var parms = r.Parameters;

                    if ((productManufacturingProcess as ProductManufacturingProcess).ProductionBOMList == null)
                        (productManufacturingProcess as ProductManufacturingProcess).ProductionBOMList = new ObservableCollection<ProductionBOMConsumption>();
                    var productionBOMList = parms.GetValue<ObservableCollection<ProductionBOMConsumption>>("SelectedProductionBOMList");
                    foreach (var productionBOM in productionBOMList)
                    {
                        var found = false;

                        foreach (var item in ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMList)
                        {
                            // Example: an existing row has product 7, quantity 5 and BOM type A.
                            // Picking product 7 with quantity 8 copies 8 onto the row and flags it
                            // Update. Picking it with quantity 5 and type A only flags it Update.
                            if (item.Product.ProductID == productionBOM.Product.ProductID)
                            {
                                found = true;
                                // The same product was picked again. A different quantity or BOM
                                // type is copied onto the existing row. Either way the row is
                                // flagged Update, since a deleted row may still hold a grid edit.
                                if (item.Qty != productionBOM.Qty || item.BOMType.CodeID != productionBOM.BOMType.CodeID)
                                {
                                    item.Action = ListAction.Update;
                                    item.Qty = productionBOM.Qty;                                  
                                    item.BOMType = productionBOM.BOMType;
                                }
                                else
                                    item.Action = ListAction.Update;
                            }
                        }
                        if (found == false)
                        {
                            // The object returned by the dialog is itself added to the list, not a
                            // copy, and flagged Insert.
                            productionBOM.Action = ListAction.Insert;                          
                            ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMList.Add(productionBOM);
                        }
                        found = false;
                    }
                    SetInitialization();
                    ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMCollection = new CollectionViewSource()
                    {
                        Source = (productManufacturingProcess as ProductManufacturingProcess).ProductionBOMList
                    }.View;
                    ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMCollection.Filter = BomFilter;
                    // The consumption view is rebuilt with BomFilter, and DetailList is announced,
                    // as with the other add handlers.
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
                }
            });
        }

        /// <summary>
        /// Uses the same selection check and delete rules as the condition delete, applied to the
        /// step's material consumption rows.
        /// </summary>
        private void OnDeleteProductionBOM(object productManufacturingProcess)
        {
            //Check if anything is checked before proceeding to delete
            if (((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMList.Any(mt => mt.IsSelected) == false)
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.NotSelected"];
                parameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", parameters, r => { });
                return;
            }
            // Backwards so that removing Insert rows does not skip the row that follows.
            for (int i = ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMList.Count - 1; i >= 0; i--)
            {
                ProductionBOMConsumption productionBOM = ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMList[i];
                if (productionBOM.IsSelected)
                {
                    if (productionBOM.Action == ListAction.Update || productionBOM.Action == ListAction.None)
                    {
                        productionBOM.Action = ListAction.Delete;
                        // Cleared so the hidden row is not acted on again by a later delete.
                        productionBOM.IsSelected = false;
                    }
                    else if (productionBOM.Action == ListAction.Insert)
                    {
                        ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMList.Remove(productionBOM);
                    }
                }
            }

            SetInitialization();
            ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMCollection = new CollectionViewSource()
            {
                Source = (productManufacturingProcess as ProductManufacturingProcess).ProductionBOMList
            }.View;
            ((ProductManufacturingProcess)productManufacturingProcess).ProductionBOMCollection.Filter = BomFilter;
        }


        #endregion

        #region QualityCheckList


        /// <summary>
        /// On OK, stores the chosen checklist on the step row. It does not change the row's Action
        /// flag, call SetInitialization or rebuild any view.
        /// </summary>
        private void OnQualityCheckListLookup(object parameter)
        {
            var parameters = new DialogParameters();
            _dialogService.ShowDialog("QualityCheckListLookupDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    ((ProductManufacturingProcess)parameter).QualityCheckList = r.Parameters.GetValue<QualityCheckList>("SelectedQualityCheckList"); 
                }
            });
        }
                
        #endregion


        #endregion // commands      

        /// <summary>
        /// Re-applies the filter to the current view. This needs a view to exist, so it only works
        /// once OnLoad has run.
        /// </summary>
        public void OnRefresh()
        {
            ProductManufacturingProcessCollection.Refresh();
        }
        /// <summary>
        /// A routed-event handler for wiring from the view. In read-only mode it does nothing;
        /// otherwise it clears the checklist of SelectedItem, which must not be null.
        /// </summary>
        public void OnQualityCheckListRefresh(object sender, RoutedEventArgs e)
        {
            if (IsReadOnly)
            {

            }
            else
                SelectedItem.QualityCheckList = null;
        }

        /// <summary>
        /// Marks every step and every condition and consumption row as initialized, Delete-flagged
        /// rows included. It runs after the load, the reload on cancel, and every add or delete.
        /// </summary>
        private void SetInitialization()
        {
            foreach (ProductManufacturingProcess productManufacturingProcess in ProductManufacturingProcessList)
            {
                productManufacturingProcess.IsInitialized = true;
                foreach (ProductManufacturingProcessAttribute pa in productManufacturingProcess.ProcessAttributeList)
                {
                    pa.IsInitialized = true;
                }
                foreach (ProductionBOMConsumption productionBOM in productManufacturingProcess.ProductionBOMList)
                {
                    productionBOM.IsInitialized = true;
                }
            }
        }

        #region Fields
        IDialogService _dialogService;
        DelegateCommand<string> _closeDialogCommand;
        Mode _mode;

        UnitPeriodCodes _unitPeriodCodes;
        ProcessAttributeCodes _processAttributeCodes;

        /// <summary>
        /// Backing field of ProductManufacturingProcessList. OnSave and the add and delete handlers
        /// read it directly, and OnNew can assign it directly.
        /// </summary>
        ObservableCollection<ProductManufacturingProcess> _productManufacturingProcessList;
        /// <summary>
        /// Used by OnQualityCheckListRefresh to find the step whose checklist is cleared.
        /// </summary>
        private ProductManufacturingProcess _selectedItem;
        ICollectionView _productManufacturingProcessCollection;
        #endregion
    }
}
