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
        public event Action<IDialogResult> RequestClose;
        public DelegateCommand<string> CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<string>(CloseDialog));

        protected virtual void CloseDialog(string parameter)
        {
            var result = ButtonResult.None;
            // Only "true" and "false" are recognised, in any letter case; a null or any other
            // parameter closes the dialog with ButtonResult.None.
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
            RequestClose?.Invoke(dialogResult);
        }

        public virtual bool CanCloseDialog() => true;

        public virtual void OnDialogClosed() { }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            // The caller must pass "Product", since OnLoad and OnCancel load the steps for this
            // entity. A missing key leaves the default value in place.
            Message = parameters.GetValue<string>("message");
            _mode = parameters.GetValue<Mode>("mode");
            Entity = parameters.GetValue<Product>("Product");
            _hashcode = parameters.GetValue<int>("HashCode");
        }
        #endregion

        #region Constructors
        public ProductManufacturingProcessDialogViewModel(IProductManufacturingProcessService productManufacturingProcessService,
            ILoginUser loginUser, IEventAggregator ea,
            IDialogService dialogService, ProcessAttributeCodes processAttributeCodes, UnitPeriodCodes unitPeriodCodes)
            : base(productManufacturingProcessService, loginUser, ea)
        {
            _dialogService = dialogService;
            _unitPeriodCodes = unitPeriodCodes;
            _processAttributeCodes = processAttributeCodes;
            LoadedCommand = new DelegateCommand(OnLoad);
            NewCommand = new DelegateCommand(OnNew);
            DeleteCommand = new DelegateCommand(OnDelete);
            RefreshCommand = new DelegateCommand(OnRefresh);

            AddProcessAttributeCommand = new DelegateCommand<object>(OnAddProcessAttribute);
            DeleteProcessAttributeCommand = new DelegateCommand<object>(OnDeleteProcessAttribute);
            AddProductionBOMCommand = new DelegateCommand<object>(OnAddProductionBOM);
            DeleteProductionBOMCommand = new DelegateCommand<object>(OnDeleteProductionBOM);
            QualityCheckListLookupCommand = new DelegateCommand<object>(OnQualityCheckListLookup);
            Title = (string)Application.Current.Resources["Title.ProductManufacturingProcesses"];

        }
        #endregion

        #region Load
        protected void OnLoad()
        {
            // IsChanged is reset both before and after the list is assigned, because assigning the
            // list through its setter can mark the view model as changed.
            IsChanged = false;
            ProductManufacturingProcessList = _entityService.GetProductManufacturingProcesses(_entity);
            Nothing = false;
            IsReadOnly = true;
            IsChanged = false;
            // Must run after the list is assigned, since SetInitialization walks
            // ProductManufacturingProcessList and would throw on a null list.
            SetInitialization();
            // This view gets no Filter, so rows flagged Delete stay visible until OnNew or
            // OnDelete rebuilds the view with Filter.
            ProductManufacturingProcessCollection = new CollectionViewSource()
            {
                Source = ProductManufacturingProcessList
            }.View;
        }
        #endregion

        #region Save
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
            // Duplicate orders are checked before the last-step rule, so only one message is shown
            // for each save attempt.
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
                // The whole list is handed over with its Action flags; the service decides what to
                // insert, update or delete.
                _entityService.UpdateProductManufacturingProcesses(_entity,_productManufacturingProcessList,_loginUser);
                IsReadOnly = true;
                IsChanged = false;
                Nothing = false;
            }
        }

        protected sealed override void OnCancel()
        {
            bool PerformAction = true;
            // Asks for confirmation whenever anything is changed, or whenever the product itself
            // is flagged None, Insert or Delete.
            if (IsChanged || (Entity != null && (Entity.Action == ListAction.None || Entity.Action == ListAction.Insert || Entity.Action == ListAction.Delete)))
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Question.ProceedEvenDataChanged"];
                parameters.Add("Message", message);

                // PerformAction is only read after ShowDialog returns, so this relies on
                // ShowDialog being modal and running the callback before it returns.
                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    // Only an explicit Yes goes on to discard the edits; No or closing the
                    // confirmation dialog aborts.
                    if (r.Result != ButtonResult.Yes)
                        PerformAction = false; // Abort.

                });
            }
            if (PerformAction)
            {
                // Discards every pending edit by reloading the steps from the service, so all
                // Action flags start fresh.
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

        public UnitPeriodCodes UnitPeriodCodes
        {
            get { return _unitPeriodCodes; }
            set { this.SetProperty(ref _unitPeriodCodes, value); }
        }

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

        public ICollectionView ProductManufacturingProcessCollection
        {
            get { return _productManufacturingProcessCollection; }
            set { this.SetProperty(ref _productManufacturingProcessCollection, value); }
        }

        /// <summary>
        /// Hides steps flagged Delete. They stay in the list so that the save can still send the
        /// delete.
        /// </summary>
        private bool Filter(object productManufacturungProcess)
        {
            if ((productManufacturungProcess as ProductManufacturingProcess).Action == ListAction.Delete) return false;
            return true;
        }
        private bool BomFilter(object productManufacturungProcess)
        {
            if ((productManufacturungProcess as ProductionBOMConsumption).Action == ListAction.Delete) return false;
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

        public void OnNew()
        {
            var parameters = new DialogParameters();
            // Steps that are already present and not deleted are passed as filters, presumably so
            // the picker can leave them out. A deleted step can be picked again, and the loop
            // below then revives it.
            var filters = _productManufacturingProcessList.Where(pmp => pmp.Action != ListAction.Delete)
                    .Select(pa => pa.ManufacturingProcess).ToList();
            parameters.Add("Filters", filters);
            _dialogService.ShowDialog("ManufacturingProcessDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    var parms = r.Parameters;
                    // Assigns the field directly, which raises no change notification. The Add
                    // below still works, because it goes through the same collection instance.
                    if (_productManufacturingProcessList == null) _productManufacturingProcessList = new ObservableCollection<ProductManufacturingProcess>();
                    var manufacturingProcessList = parms.GetValue<List<ManufacturingProcess>>("SelectedManufacturingProcesses");
                    foreach (var mp in manufacturingProcessList)
                    {
                        var f = false;                 
                        foreach (var item in _productManufacturingProcessList)
                        {
                            // A step that already exists, including one flagged Delete, is flagged
                            // Update instead of being added a second time, so the list never holds
                            // two rows for the same ManufacturingProcessID. Its child rows keep
                            // whatever flags OnDelete gave them.
                            if (item.ManufacturingProcess.ManufacturingProcessID == mp.ManufacturingProcessID)
                            {
                                f = true;
                                item.Action = ListAction.Update;
                            }
                        }
                        if (f == false)
                        {
                            var productManufacturingProcess = new ProductManufacturingProcess()
                            {
                                Action = ListAction.Insert,
                                ManufacturingProcess = mp,
                                ManufacturedProduct = Entity,
                            };
                            // A new step starts with ProcessOrder and IsLastProcess at their model
                            // defaults, and the save checks apply to it like any other step.
                            ProductManufacturingProcessList.Add(productManufacturingProcess);
                        }
                        f = false;
                    }
                    // SetInitialization walks ProcessAttributeList and ProductionBOMList of every
                    // step, so both collections must be non-null here, including on newly created
                    // steps.
                    SetInitialization();
                    ProductManufacturingProcessCollection = new CollectionViewSource()
                    {
                        Source = ProductManufacturingProcessList
                    }.View;
                    // The view is rebuilt from scratch, so the Delete filter has to be set again
                    // each time.
                    ProductManufacturingProcessCollection.Filter = Filter;
                    // "DetailList" is not a property of this class. The event is raised for
                    // bindings that use that name.
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
                }
            });    
        }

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

            // Iterates from the end backwards, so that removing an item does not shift the indexes
            // that are still to be visited.
            for (int i = this.ProductManufacturingProcessList.Count - 1; i >= 0; i--)
            {
                ProductManufacturingProcess pmp = this.ProductManufacturingProcessList[i];
                if (pmp.IsSelected)
                {

                    // Rows that already exist in storage (Update or None) are only flagged
                    // Delete, so the save can remove them. New rows were never saved, so they are
                    // simply dropped. Child rows get the same treatment, but only Update children
                    // are flagged; None children keep their flag.
                    if (pmp.Action == ListAction.Update || pmp.Action == ListAction.None)
                    {
                        pmp.Action = ListAction.Delete;
                        // Clears the checkbox so that the hidden row is not picked up again by a
                        // later delete or by the selection check.
                        pmp.IsSelected = false;
                        for (int j = pmp.ProcessAttributeList.Count - 1; j >= 0; j--)
                        {
                            ProductManufacturingProcessAttribute pa = pmp.ProcessAttributeList[j];
                            if (pa.Action == ListAction.Update)
                            {
                                pa.Action = ListAction.Delete;
                            }
                            else if (pa.Action == ListAction.Insert)
                            {
                                pmp.ProcessAttributeList.Remove(pa);
                            }
                        }
                        for (int j = pmp.ProductionBOMList.Count - 1; j >= 0; j--)
                        {
                            ProductionBOMConsumption pa = pmp.ProductionBOMList[j];
                            if (pa.Action == ListAction.Update)
                            {
                                pa.Action = ListAction.Delete;
                            }
                            else if (pa.Action == ListAction.Insert)
                            {
                                pmp.ProductionBOMList.Remove(pa);
                            }
                        }
                    }
                    else if (pmp.Action == ListAction.Insert)
                    {
                        ProductManufacturingProcessList.Remove(pmp);
                    }
                }
            }

            SetInitialization();
            ProductManufacturingProcessCollection = new CollectionViewSource()
            {
                Source = ProductManufacturingProcessList
            }.View;
            ProductManufacturingProcessCollection.Filter = Filter;
        }
        #endregion

        #region ProcessAttribute
        /// <summary>
        /// Opens the dialog window and Add new 'Operating conditions' into the list
        /// </summary>
        /// <param name="pmp"></param>
        /// 
        private void OnAddProcessAttribute(object pmp)
        {
            var parameters = new DialogParameters();
           _dialogService.ShowDialog("ProcessAttributeDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    var parms = r.Parameters;

                    if ((pmp as ProductManufacturingProcess).ProcessAttributeList == null)
                        (pmp as ProductManufacturingProcess).ProcessAttributeList = new ObservableCollection<ProductManufacturingProcessAttribute>();

                    var codeTypeList = parms.GetValue<List<CodeType>>("SelectedCodeTypes");
                    foreach (var codeType in codeTypeList)
                    {
                        var f = false;
                        foreach (var item in ((ProductManufacturingProcess)pmp).ProcessAttributeList)
                        {
                            // Matches on CodeTypeID. A stored condition that is picked again is
                            // revived as Update instead of being duplicated; an unsaved one stays New.
                            if (item.SubCodeType.CodeTypeID == codeType.CodeTypeID)
                            {
                                f = true;
                                if (item.Action != ListAction.Insert) item.Action = ListAction.Update;
                            }
                        }
                        if (f == false)
                        {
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
                            (pmp as ProductManufacturingProcess).ProcessAttributeList.Add(productManufacturingProcessAttribute);
                        }
                        f = false;
                    }
                    SetInitialization();
                    (pmp as ProductManufacturingProcess).ProcessAttributeCollection = new CollectionViewSource()
                    {
                        Source = (pmp as ProductManufacturingProcess).ProcessAttributeList
                    }.View;
                    ((ProductManufacturingProcess)pmp).ProcessAttributeCollection.Filter = AttributeFilter;
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
                }
            });
        }

        private void OnDeleteProcessAttribute(object pmp)
        {
            //Check if anything is checked before proceeding to delete
            if (((ProductManufacturingProcess)pmp).ProcessAttributeList.Any(mt => mt.IsSelected) == false)
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.NotSelected"];
                parameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", parameters, r => { });
                return;
            }
            for (int i = ((ProductManufacturingProcess)pmp).ProcessAttributeList.Count - 1; i >= 0; i--)
            {
                ProductManufacturingProcessAttribute pa = ((ProductManufacturingProcess)pmp).ProcessAttributeList[i];
                if (pa.IsSelected)
                {
                    // Stored rows (Update or None) are flagged Delete; new rows are dropped.
                    if (pa.Action == ListAction.Update || pa.Action == ListAction.None)
                    {
                        pa.Action = ListAction.Delete;
                        pa.IsSelected = false;
                    }
                    else if (pa.Action == ListAction.Insert)
                    {
                        ((ProductManufacturingProcess)pmp).ProcessAttributeList.Remove(pa);
                    }
                }
            }

            SetInitialization();
            ((ProductManufacturingProcess)pmp).ProcessAttributeCollection = new CollectionViewSource()
            {
                Source = (pmp as ProductManufacturingProcess).ProcessAttributeList
            }.View;
            ((ProductManufacturingProcess)pmp).ProcessAttributeCollection.Filter = AttributeFilter;
        }
        #endregion

        #region ProductionBOMConsumption

        private void OnAddProductionBOM(object pmp)
        {
            var parameters = new DialogParameters();
            // Reads ProductionBOMList before the null check inside the callback, so a step with a
            // null list throws at this point.
            var filters = ((ProductManufacturingProcess)pmp).ProductionBOMList.Where(p => p.Action != ListAction.Delete).Select(pa => pa.Product).ToList();
            parameters.Add("Filters", filters);
            _dialogService.ShowDialog("ProductionBOMDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    var parms = r.Parameters;

                    if ((pmp as ProductManufacturingProcess).ProductionBOMList == null)
                        (pmp as ProductManufacturingProcess).ProductionBOMList = new ObservableCollection<ProductionBOMConsumption>();
                    var productionBOMList = parms.GetValue<ObservableCollection<ProductionBOMConsumption>>("SelectedProductionBOMList");
                    foreach (var productionBOM in productionBOMList)
                    {
                        var f = false;

                        foreach (var item in ((ProductManufacturingProcess)pmp).ProductionBOMList)
                        {
                            if (item.Product.ProductID == productionBOM.Product.ProductID)
                            {
                                f = true;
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
                        if (f == false)
                        {
                            // The row returned by the dialog is added itself, with no copy made,
                            // so the list now shares that object.
                            productionBOM.Action = ListAction.Insert;                          
                            ((ProductManufacturingProcess)pmp).ProductionBOMList.Add(productionBOM);
                        }
                        f = false;
                    }
                    SetInitialization();
                    ((ProductManufacturingProcess)pmp).ProductionBOMCollection = new CollectionViewSource()
                    {
                        Source = (pmp as ProductManufacturingProcess).ProductionBOMList
                    }.View;
                    ((ProductManufacturingProcess)pmp).ProductionBOMCollection.Filter = BomFilter;
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
                }
            });
        }

        private void OnDeleteProductionBOM(object pmp)
        {
            //Check if anything is checked before proceeding to delete
            if (((ProductManufacturingProcess)pmp).ProductionBOMList.Any(mt => mt.IsSelected) == false)
            {
                // Set parameters
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.NotSelected"];
                parameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", parameters, r => { });
                return;
            }
            for (int i = ((ProductManufacturingProcess)pmp).ProductionBOMList.Count - 1; i >= 0; i--)
            {
                ProductionBOMConsumption pa = ((ProductManufacturingProcess)pmp).ProductionBOMList[i];
                if (pa.IsSelected)
                {
                    if (pa.Action == ListAction.Update || pa.Action == ListAction.None)
                    {
                        pa.Action = ListAction.Delete;
                        pa.IsSelected = false;
                    }
                    else if (pa.Action == ListAction.Insert)
                    {
                        ((ProductManufacturingProcess)pmp).ProductionBOMList.Remove(pa);
                    }
                }
            }

            SetInitialization();
            ((ProductManufacturingProcess)pmp).ProductionBOMCollection = new CollectionViewSource()
            {
                Source = (pmp as ProductManufacturingProcess).ProductionBOMList
            }.View;
            ((ProductManufacturingProcess)pmp).ProductionBOMCollection.Filter = BomFilter;
        }


        #endregion

        #region QualityCheckList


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

        public void OnRefresh()
        {
            ProductManufacturingProcessCollection.Refresh();
        }
        /// <summary>
        /// Wired as a routed event handler, presumably from the view. It clears the checklist of
        /// SelectedItem only when editing is allowed, and throws if no row is selected.
        /// </summary>
        public void OnQualityCheckListRefresh(object sender, RoutedEventArgs e)
        {
            if (IsReadOnly)
            {

            }
            else
                SelectedItem.QualityCheckList = null;
        }

        private void SetInitialization()
        {
            // Sets IsInitialized on every step and on all of its child rows, as the views are
            // rebuilt after each change to the list.
            foreach (ProductManufacturingProcess pmp in ProductManufacturingProcessList)
            {
                pmp.IsInitialized = true;
                foreach (ProductManufacturingProcessAttribute pa in pmp.ProcessAttributeList)
                {
                    pa.IsInitialized = true;
                }
                foreach (ProductionBOMConsumption pa in pmp.ProductionBOMList)
                {
                    pa.IsInitialized = true;
                }
            }
        }

        #region Fields
        IDialogService _dialogService;
        DelegateCommand<string> _closeDialogCommand;
        Mode _mode;

        UnitPeriodCodes _unitPeriodCodes;
        ProcessAttributeCodes _processAttributeCodes;

        ObservableCollection<ProductManufacturingProcess> _productManufacturingProcessList;
        private ProductManufacturingProcess _selectedItem;
        ICollectionView _productManufacturingProcessCollection;
        #endregion
    }
}
