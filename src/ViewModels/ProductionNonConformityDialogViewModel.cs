/*
 * Runs a dialog for recording quality-check results, with their detail rows per check point,
 * against one production order. OnDialogOpened takes the order, the check list and the check type
 * name from the dialog parameters. OnLoad reads that check list, so it must run after them: it
 * loads the list's quality values and the order's results, then shows the first result read-only
 * or, when there are none, starts a new one through OnNew. Detail rows are watched through
 * CollectionChanged and PropertyChanged so that quantity edits update SamplingQty, and a grid view
 * over the rows hides those marked Delete. previousEntity and _isCancelled let a selection change
 * be confirmed or undone when there are unsaved changes, and OnSave validates, stores and reloads.
 */
using BELTATRO.Core;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// Works on one ProductionQualityCheckResult at a time as SelectedEntity, which is taken from
    /// EntityList, the results stored for the order and check type name.
    /// </summary>
    public class ProductionNonConformityDialogViewModel : DataGridDialogViewModelBase<ProductionQualityCheckResult, IProductionQualityCheckResultService>
    {
        IDialogService _dialogService;
        ILoginUser _loginUser;
        IQualityCheckListService _qualityCheckListService;
        QualityCheckTypeCodes _qualityCheckTypeCodes;
        QualityResultTypeCodes _qualityResultTypeCodes;
        QualityResultCodes _qualityResultCodes;
        /// <summary>
        /// Quality values of the current check list, loaded by OnLoad; OnNew builds rows from them
        /// and GetQualityCheckResultDetails passes them to the service.
        /// </summary>
        ObservableCollection<QualityValue> qualityValues;
        public DelegateCommand NewCommand { get; private set; }
        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand RefreshCommand { get; private set; }
        public DelegateCommand EditCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand AddQualityCheckResultCommand { get; private set; }
        public DelegateCommand DeleteQualityCheckResultCommand { get; private set; }
        public DelegateCommand SelectionChangedCommand { get; private set; }

        private ProductionOrder _productionOrder;
        public ProductionOrder ProductionOrder
        {
            get { return _productionOrder; }
            set { SetProperty(ref _productionOrder, value); }
        }

        /// <summary>
        /// True when the last query returned no stored results for the order, including a null
        /// list.
        /// </summary>
        private bool _nothing;
        public bool Nothing
        {
            get { return _nothing; }
            set { SetProperty(ref _nothing, value); }
        }

        /// <summary>
        /// Set from the dialog parameters; OnLoad and OnNew read its QualityCheckListID, so it must
        /// be set before either runs.
        /// </summary>
        private QualityCheckList _qualityCheckList;
        private bool _isReadOnly = true;
        /// <summary>
        /// Keeps IsEnabled the inverse of this flag, so setting IsReadOnly to false also sets
        /// IsEnabled to false.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                SetProperty(ref _isReadOnly, value);
                IsEnabled = !value;
            }
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        private bool _isEditable = false;
        public bool IsEditable
        {
            get { return _isEditable; }
            set { SetProperty(ref _isEditable, value); }
        }

        /// <summary>
        /// Set only when a declined selection change puts the old record back; the next selection
        /// change reads it and clears it.
        /// </summary>
        private bool _isCancelled = false;

        /// <summary>
        /// The raw type name from the dialog parameters, used to query results; QualityCheckType is
        /// the Code resolved from it.
        /// </summary>
        private string _qualityCheckTypeName;
        private Code _qualityCheckType;
        public Code QualityCheckType
        {
            get { return _qualityCheckType; }
            set { SetProperty(ref _qualityCheckType, value); }
        }

        /// <summary>
        /// The record that was shown before the latest selection change. It is checked for unsaved
        /// changes and restored when the user declines to leave it.
        /// </summary>
        private ProductionQualityCheckResult previousEntity;

        private ProductionQualityCheckResult selectedEntity;
        public ProductionQualityCheckResult SelectedEntity
        {
            get { return selectedEntity; }
            set { SetProperty(ref selectedEntity, value); }
        }
        private ProductionQualityCheckResultDetails _selectedProductionQualityCheckResultDetails;
        public ProductionQualityCheckResultDetails SelectedProductionQualityCheckResultDetails
        {
            get { return _selectedProductionQualityCheckResultDetails; }
            set { SetProperty(ref _selectedProductionQualityCheckResultDetails, value); }
        }

        /// <summary>
        /// A view over SelectedEntity's detail rows whose Filter hides rows marked Delete; it is
        /// rebuilt whenever the list changes or is replaced.
        /// </summary>
        private ICollectionView _productionQualityCheckResultDetailsCollection;
        public ICollectionView ProductionQualityCheckResultDetailsCollection
        {
            get { return _productionQualityCheckResultDetailsCollection; }
            set { SetProperty(ref _productionQualityCheckResultDetailsCollection, value); }
        }

        public ProductionNonConformityDialogViewModel(IProductionQualityCheckResultService qualityCheckResultService, 
            IDialogService dialogService, ILoginUser loginUser, 
            QualityCheckTypeCodes qualityCheckTypeCodes, IQualityCheckListService qualityCheckListService, 
            QualityResultTypeCodes qualityResultTypeCodes, QualityResultCodes qualityResultCodes)
            : base(qualityCheckResultService)
        {
            _dialogService = dialogService;
            _qualityCheckListService = qualityCheckListService;
            _loginUser = loginUser;

            NewCommand = new DelegateCommand(OnNew);
            DeleteCommand = new DelegateCommand(OnDelete);
            RefreshCommand = new DelegateCommand(OnRefresh);
            SaveCommand = new DelegateCommand(OnSave);
            EditCommand = new DelegateCommand(OnEdit);
            CancelCommand = new DelegateCommand(OnCancel);
            AddQualityCheckResultCommand = new DelegateCommand(OnAddQualityCheckResultDetails);
            DeleteQualityCheckResultCommand = new DelegateCommand(OnDeleteQualityCheckResultDetails);
            SelectionChangedCommand = new DelegateCommand(OnSelectionChangedQualityCheckResult);
           
            _qualityCheckTypeCodes = qualityCheckTypeCodes;
            _qualityResultTypeCodes = qualityResultTypeCodes;
            _qualityResultCodes = qualityResultCodes;

            // The title comes from the application resources, so a missing key yields null.
            Title = (string)Application.Current.Resources["Title.ProductionQualityCheckResult"];



        }

        /// <summary>
        /// Starts an unsaved record for the order and check type and unlocks editing. It needs
        /// qualityValues and _qualityCheckList, so it can only run after OnLoad has loaded them.
        /// </summary>
        private void OnNew()
        {
            IsReadOnly = false;
            IsEditable = true;
            SelectedEntity = new ProductionQualityCheckResult()
            {
                Action = ListAction.Insert,
                ProductionOrder = ProductionOrder,
                QualityCheckType = QualityCheckType,
                QualityCheckList = _qualityCheckList,
                QualityCheckDate = DateTime.Now,
            };
            // The check list is fetched again by its ID to get its check points; the new record
            // keeps the instance that was passed in.
            _qualityCheckList = _qualityCheckListService.GetQualityCheckListByID(_qualityCheckList.QualityCheckListID);
            // The handler is attached before rows are added, so each row added below gets its
            // PropertyChanged wired to the SamplingQty update.
            SelectedEntity.ProductionQualityCheckResultDetailsList.CollectionChanged += OnCollectionChanged;
            // One row for each pair of a check point and a failed quality value of the same value
            // type. For example, point P1 of type T1 with values v1 (T1, failed), v2 (T1, passed)
            // and v3 (T1, failed) gives rows P1/v1 and P1/v3. Each of those rows lists v1, v2 and
            // v3 as its choices.
            foreach (QualityCheckPoint qcp in _qualityCheckList.QualityCheckPoints)
            {
                foreach (QualityValue qv in qualityValues)
                {
                    // The null-conditional keeps a check point without a value type from throwing
                    // here.
                    if (qv.QualityValueType.QualityValueTypeID == qcp.QualityValueType?.QualityValueTypeID && !qv.IsPassed)
                    {
                        SelectedEntity.ProductionQualityCheckResultDetailsList.Add(new ProductionQualityCheckResultDetails
                        {
                            Action = ListAction.Insert,
                            IsOriginal = true,
                            Qty = 0,
                            _qualityResultTypeCodes = _qualityResultTypeCodes,
                            _qualityResultCodes = _qualityResultCodes,
                            QualityCheckPoint = qcp,
                            QualityValue = qv,
                            QualityValues = new ObservableCollection<QualityValue>(
                                qualityValues.Where(v => v.QualityValueType.QualityValueTypeID == qcp.QualityValueType?.QualityValueTypeID))
                        });
                    }
                }
            }           
            // Setting Filter on the default view hides Delete rows from the grid while they stay
            // in the list.
            ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
            ProductionQualityCheckResultDetailsCollection.Filter = Filter;

            // The new record becomes the baseline, and its Insert action makes a later selection
            // change ask for confirmation.
            previousEntity = SelectedEntity;
        }

        /// <summary>
        /// Hooked to every detail row through OnCollectionChanged or GetQualityCheckResultDetails;
        /// only Qty and Result changes feed the sum below.
        /// </summary>
        private void OnDetailsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Qty") || e.PropertyName.Equals("Result"))
            {
                try
                {
                    // SamplingQty becomes the largest per-check-point sum of Qty over rows that
                    // have a Result and are not marked Delete. For example, point A has rows of 3 and 2 and point B a row of
                    // 4, which gives max(5, 4) = 5. The empty catch swallows any exception, for
                    // example from Max when no row has a Result yet, and SamplingQty then keeps
                    // its previous value.
                    SelectedEntity.SamplingQty = SelectedEntity.ProductionQualityCheckResultDetailsList.Where(d => d.Result != null && d.Action != ListAction.Delete).GroupBy(d => d.QualityCheckPoint).Select(grouping => grouping.Sum(d => d.Qty)).Max(n => n);

                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Removed rows are unhooked so they no longer update SamplingQty, and added rows are
        /// hooked so their edits do.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                    item.PropertyChanged -= OnDetailsPropertyChanged;
            }
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems)
                    item.PropertyChanged += OnDetailsPropertyChanged;
            }
        }
        private void OnDelete()
        {
            if (selectedEntity != null)
            {
                IDialogParameters parameters = new DialogParameters();
                string message = "";
                if (SelectedEntity.ProductionQualityCheckResultDetailsList.Count == 0)
                {
                    parameters = new DialogParameters();
                    message = (string)Application.Current.Resources["Information.NoProductionQualityCheckResultDetails"];
                    parameters.Add("Message", message);
                    _dialogService.ShowDialog("InformationDialog", parameters, r =>
                    {
                        if (r.Result == ButtonResult.OK)
                        {
                        }
                    });

                }
            }
        }
        /// <summary>
        /// Reloads the stored results but not the quality values. When the reload yields records it
        /// selects the first and reloads its rows; otherwise the current selection and rows stay as
        /// they are.
        /// </summary>
        private void OnRefresh()
        {
            GetProductionQualityCheckResultByProductionOrder();

            if (EntityList != null && EntityList.Count > 0)
            {
                SelectedEntity = EntityList[0];
                previousEntity = SelectedEntity;
                GetQualityCheckResultDetails();
            }
            SetInitialization();
        }
        /// <summary>
        /// Unlocks the shown record for editing and keeps its loaded rows, unlike OnNew, which
        /// builds a fresh record.
        /// </summary>
        private void OnEdit()
        {
            IsReadOnly = false;
            IsEditable = true;
        }
        /// <summary>
        /// Validates the record and every row, stops on any error, and otherwise saves and rebuilds
        /// the view through OnLoad.
        /// </summary>
        private void OnSave()
        {
            bool hasErrors = false;
            SelectedEntity.ValidateProperties();
            if (!hasErrors && SelectedEntity.HasErrors)
            {
                hasErrors = true;
            }
            // Every row is validated even after an error is found, because only the flag
            // assignment is guarded, so each row gets its own validation state.
            foreach (ProductionQualityCheckResultDetails productionQualityCheckResultDetails in SelectedEntity.ProductionQualityCheckResultDetailsList)
            {
                productionQualityCheckResultDetails.ValidateProperties();
                if (!hasErrors && productionQualityCheckResultDetails.HasErrors)
                {
                    hasErrors = true;
                }
            }
            if (hasErrors)
            {
                return;
            }

            IDialogParameters parameters = new DialogParameters();
            string message = "";
            // A record without rows is not saved; the user only gets an information message.
            if (SelectedEntity.ProductionQualityCheckResultDetailsList.Count == 0)
            {
                parameters = new DialogParameters();
                message = (string)Application.Current.Resources["Information.NoProductionQualityCheckResultDetails"];
                parameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", parameters, r =>
                {
                });

            }
            else
            {
                string errorMessage = "";
                bool errorFound = false;

                // Before saving, SamplingQty is set to the order quantity, which replaces the
                // value OnDetailsPropertyChanged computed.
                SelectedEntity.SamplingQty = (double)selectedEntity.ProductionOrder.Qty;
                _service.SaveProductionQualityCheckResult(SelectedEntity, _loginUser, ref errorMessage);

                // The service reports failure through the ref string; a non-empty message is shown
                // to the user.
                if (!errorMessage.Equals(""))
                {
                    parameters = new DialogParameters();
                    parameters.Add("Message", errorMessage);
                    _dialogService.ShowDialog("InformationDialog", parameters, null);
                    errorFound = true;
                }

                // OnLoad runs whether or not an error came back, so the view is rebuilt from
                // stored data either way.
                OnLoad();

            }

        }
        /// <summary>
        /// Drops unsaved edits after confirmation and goes back to the first stored record in
        /// read-only mode. Only the record's own Action is checked here, not the Actions of its
        /// rows.
        /// </summary>
        private void OnCancel()
        {
             bool result = true;
            if (SelectedEntity != null && (SelectedEntity.Action == ListAction.Insert || SelectedEntity.Action == ListAction.Update))
            {
                var parameters = new DialogParameters();
                parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);
                // ShowDialog is modal, so the callback has set result before the check below reads
                // it.
                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            if (result)
            {
                // With no stored records the selection stays null, for example after cancelling a
                // new record for an order that has no results.
                SelectedEntity = null;
                if (EntityList != null && EntityList.Count > 0)
                {
                    SelectedEntity = EntityList[0];
                    GetQualityCheckResultDetails();
                }

                IsReadOnly = true;
                IsEditable = false;
            }
        }
        /// <summary>
        /// Called after OnDialogOpened has supplied the check list. An order with results opens on
        /// the first one, read-only; an order without results opens straight into a new record.
        /// </summary>
        protected override sealed void OnLoad()
        {
            // Loaded here so that OnNew and the detail service both use the values of the current
            // check list.
            qualityValues = _qualityCheckListService.GetQualityValues(_qualityCheckList.QualityCheckListID);
            GetProductionQualityCheckResultByProductionOrder();
        
            if (EntityList != null && EntityList.Count > 0)
            {
                SelectedEntity = EntityList[0];
                previousEntity = SelectedEntity;
                GetQualityCheckResultDetails();
                SetInitialization();

                IsReadOnly = true;
                IsEditable = false;
            }
            else
            {               
                // Marks the previous selection, if any, as initialized before OnNew replaces it
                // with a new record.
                SetInitialization();
                OnNew();
            }
        }

        /// <summary>
        /// Inserts an empty row right after the selected one for the same check point, with the
        /// same value choices and no QualityValue chosen. For example, a selected row at index 2
        /// puts the new row at index 3. It does nothing without a selected row.
        /// </summary>
        private void OnAddQualityCheckResultDetails()
        {
             if (SelectedProductionQualityCheckResultDetails == null) return;
             int index = SelectedEntity.ProductionQualityCheckResultDetailsList.IndexOf(SelectedProductionQualityCheckResultDetails);
            SelectedEntity.ProductionQualityCheckResultDetailsList.Insert(index + 1, new ProductionQualityCheckResultDetails()
            {
                Action = ListAction.Insert,
                IsOriginal = false,
                _qualityResultTypeCodes = _qualityResultTypeCodes,
                _qualityResultCodes = _qualityResultCodes,
                QualityCheckPoint = SelectedProductionQualityCheckResultDetails.QualityCheckPoint,
                QualityValues=SelectedProductionQualityCheckResultDetails.QualityValues
            });
            SelectedEntity.ProductionQualityCheckResultDetailsList.CollectionChanged += OnCollectionChanged;

            // The default view is fetched again and its Filter reset, which refreshes the grid
            // with the new row and keeps Delete rows hidden.
            ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
            ProductionQualityCheckResultDetailsCollection.Filter = Filter;
        }
        /// <summary>
        /// Removes or flags the selected row and then recomputes both quantities, since that row's
        /// Qty no longer counts.
        /// </summary>
        private void OnDeleteQualityCheckResultDetails()
        {
            if (SelectedProductionQualityCheckResultDetails == null) return;
            // Rows marked IsOriginal, which OnNew creates for each failed value, cannot be
            // deleted; the user gets a message instead.
            if (SelectedProductionQualityCheckResultDetails.IsOriginal)
            {
                var parameters = new DialogParameters();
                string message = (string)Application.Current.Resources["Information.CannotDeleteDatails"];
                parameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", parameters, r =>
                {
                });
                return;
            }
            // A row that was never stored is simply removed from the list.
            if (SelectedProductionQualityCheckResultDetails.Action == ListAction.Insert)
            {
                SelectedEntity.ProductionQualityCheckResultDetailsList.Remove(SelectedProductionQualityCheckResultDetails);
            }
            else if (SelectedProductionQualityCheckResultDetails.Action == ListAction.None)
            {

                // A stored, unchanged row is only flagged, so that saving can delete it; Filter
                // hides it meanwhile. A row in any other state stays as it is.
                SelectedProductionQualityCheckResultDetails.Action = ListAction.Delete;

            }
            ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
            ProductionQualityCheckResultDetailsCollection.Filter = Filter;
            // Both totals are recomputed by hand because removing a row or flagging it Delete does
            // not raise a Qty or Result change.
            OnDetailsPropertyChanged(this, new PropertyChangedEventArgs("Qty"));
            OnQtyChanged(this, null);
        }

        /// <summary>
        /// Replaces SelectedEntity's rows with the stored ones, which drops any unsaved row edits,
        /// and makes the record the new baseline for selection changes.
        /// </summary>
        private void GetQualityCheckResultDetails()
        {
            if (SelectedEntity != null)
            {
                SelectedEntity.ProductionQualityCheckResultDetailsList = _service.GetProductionQualityCheckResultDetailsList(SelectedEntity.ProductionQualityCheckResultID, qualityValues);
                // Rows loaded with the list raise no CollectionChanged, so each one is hooked to
                // OnDetailsPropertyChanged directly in the loop below.
                SelectedEntity.ProductionQualityCheckResultDetailsList.CollectionChanged += OnCollectionChanged;
                foreach (INotifyPropertyChanged item in SelectedEntity.ProductionQualityCheckResultDetailsList)
                {
                    item.PropertyChanged += OnDetailsPropertyChanged;
                }
                SetInitialization();
                ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
                ProductionQualityCheckResultDetailsCollection.Filter = Filter;
            }
            // Runs even when nothing is selected, so previousEntity can become null, and a later
            // selection change then skips the confirmation.
            previousEntity = SelectedEntity;
            _isCancelled = false;
        }
        /// <summary>
        /// Bound to the grid's selection change, so SelectedEntity already holds the new record and
        /// previousEntity the one being left.
        /// </summary>
        private void OnSelectionChangedQualityCheckResult()
        {
            bool result = true;
            // A record counts as changed when its own Action or any detail's Action is Insert,
            // Update or Delete; with no previous entity there is nothing to lose.
            if (_isCancelled)
            {
                // The restored selection keeps its edited details: nothing is reloaded.
                _isCancelled = false;
                if (SelectedEntity == previousEntity) return;
            }
            if (previousEntity != null && (previousEntity.Action == ListAction.Insert || previousEntity.Action == ListAction.Update || previousEntity.Action == ListAction.Delete || previousEntity.ProductionQualityCheckResultDetailsList.Any(pqcrd => pqcrd.Action == ListAction.Insert || pqcrd.Action == ListAction.Update || pqcrd.Action == ListAction.Delete)))
            {
                var parameters = new DialogParameters();
                parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);
                _dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            // When the user confirms or nothing has changed, the new selection's rows are loaded,
            // which also moves previousEntity to it.
            if (result)
            {
                GetQualityCheckResultDetails();
            }
            else
            {
                // Setting SelectedEntity back to previousEntity can trigger a selection change of
                // its own. The flag makes that one keep the details as they are.
                _isCancelled = true;
                SelectedEntity = previousEntity;
            }
        }

        /// <summary>
        /// It has a RoutedEventArgs signature so that it can serve as an event handler.
        /// OnDeleteQualityCheckResultDetails calls it with null arguments, and it reads neither of
        /// them. SelectedEntity and ProductionOrder must be set.
        /// </summary>
        public void OnQtyChanged(object sender, RoutedEventArgs e)
        {
            double failedQty = 0;
            foreach (ProductionQualityCheckResultDetails pqcrd in SelectedEntity.ProductionQualityCheckResultDetailsList)
            {
                if (pqcrd.Qty > 0 && pqcrd.Action != ListAction.Delete && pqcrd.QualityValue != null && !pqcrd.QualityValue.IsPassed)
                { 
                    failedQty += pqcrd.Qty;
                }
            }
            // PassedQty is the order quantity minus the positive Qty of rows, not marked Delete, whose value failed.
            // For example, an order of 100 with failing rows of 3 and 2 gives 95. Rows without a
            // QualityValue are not counted, and OnAddQualityCheckResultDetails sets only
            // QualityValues on its rows.
            SelectedEntity.PassedQty = (double)ProductionOrder.Qty - failedQty;
        }

        /// <summary>
        /// Marks the selected record and each of its rows as initialized; it does nothing when
        /// nothing is selected.
        /// </summary>
        private void SetInitialization()
        {
            if (SelectedEntity != null)
            {
                SelectedEntity.IsInitialized = true;
                // ToList copies the rows first because ObservableCollection has no ForEach.
                SelectedEntity.ProductionQualityCheckResultDetailsList.ToList().ForEach(pqcrd => pqcrd.IsInitialized = true);
            }
        }

        /// <summary>
        /// Filter for the rows view: a row marked Delete is hidden, and every other row is shown.
        /// </summary>
        private bool Filter(object productionQualityCheckResultDetails)
        {
            ProductionQualityCheckResultDetails pqcrd = productionQualityCheckResultDetails as ProductionQualityCheckResultDetails;
            if (pqcrd.Action == ListAction.Delete)
                return false;
            return true;
        }

        private void GetProductionQualityCheckResultByProductionOrder()
        {
            // The query uses the type name string from the dialog parameters, not the resolved
            // QualityCheckType code.
            EntityList = _service.GetProductionQualityCheckResultByProductionOrder(ProductionOrder, _qualityCheckTypeName);
             Nothing = EntityList == null || EntityList.Count == 0;

        }

        /// <summary>
        /// Closes the dialog with an empty parameter set. The parameter "true" or "false", in any
        /// letter case, maps to OK or Cancel, and anything else, null included, maps to None.
        /// </summary>
        protected override sealed void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;

            if (parameter?.ToLower() == "true")
                result = ButtonResult.OK;
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            IDialogParameters dialogResultParameters = new DialogParameters();
            RaiseRequestClose(new DialogResult(result, dialogResultParameters));

        }

        /// <summary>
        /// Only stores the parameters; OnLoad, which depends on them, has to run afterwards.
        /// </summary>
        public override sealed void OnDialogOpened(IDialogParameters parameters)
        {
            ProductionOrder = parameters.GetValue<ProductionOrder>("ProductionOrder");
            _qualityCheckList = parameters.GetValue<QualityCheckList>("QualityCheckList");
            _qualityCheckTypeName = parameters.GetValue<string>("QualityCheckType");
            // Finds the code whose CodeName exactly matches the passed name; with no match
            // QualityCheckType is null and new records carry no type code.
            QualityCheckType = _qualityCheckTypeCodes.ListOfCodes.ToList().Find(c => c.CodeName.Equals(_qualityCheckTypeName));
        }
    }

}
