/*
 * Runs a dialog for recording quality check results against a production order. It lists the
 * stored results for the order and check type, shows the selected result's detail lines through a
 * filtered collection view, and lets the user create, edit, save or abandon a result.
 * OnDialogOpened receives the order, check list and check type name, and OnLoad uses them to load
 * quality values and results, so the parameters must arrive first. Each header and line carries a
 * ListAction that decides whether a line is removed, hidden or saved, and whether leaving it needs
 * a confirmation. Qty and Result edits on lines are caught through collection and property change
 * handlers that recompute the header's sampling and passed quantities.
 */
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Windows;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// Dialog view model whose EntityList holds the results of one production order and check type,
    /// with SelectedEntity as the result being shown or edited.
    /// </summary>
    public class ProductionQualityCheckResultDialogViewModel : DataGridDialogViewModelBase<ProductionQualityCheckResult, IProductionQualityCheckResultService>
    {
        private IDialogService _dialogService;
        private ILoginUser _loginUser;
        private IQualityCheckListService _qualityCheckListService;
        private QualityCheckTypeCodes _qualityCheckTypeCodes;
        private QualityResultTypeCodes _qualityResultTypeCodes;
        private QualityResultCodes _qualityResultCodes;
        /// <summary>
        /// Quality values of the check list, loaded once in OnLoad and handed to each detail line
        /// so it can offer only the values matching its checkpoint's value type.
        /// </summary>
        private ObservableCollection<QualityValue> qualityValues;
        private ProductionOrder _productionOrder;
        /// <summary>
        /// Backs Nothing, which is true when the order has no stored results of this check type.
        /// </summary>
        private bool _nothing;
        /// <summary>
        /// Set from the dialog parameters; OnNew replaces it with a fresh copy fetched by its ID.
        /// </summary>
        private QualityCheckList _qualityCheckList;
        /// <summary>
        /// Check type name from the dialog parameters, used both to query results and to look up
        /// the matching code.
        /// </summary>
        private string _qualityCheckTypeName;
        private Code _qualityCheckType;
        /// <summary>
        /// The result whose lines were last loaded. It is compared for unsaved changes and restored
        /// when the user declines to leave it.
        /// </summary>
        private ProductionQualityCheckResult previousEntity;
        private ProductionQualityCheckResult selectedEntity;
        private ProductionQualityCheckResultDetails _selectedProductionQualityCheckResultDetails;
        private ICollectionView _productionQualityCheckResultDetailsCollection;

        public ProductionQualityCheckResultDialogViewModel(IProductionQualityCheckResultService qualityCheckResultService, IDialogService dialogService, ILoginUser loginUser, 
                                                           QualityCheckTypeCodes qualityCheckTypeCodes, IQualityCheckListService qualityCheckListService, 
                                                           QualityResultTypeCodes qualityResultTypeCodes, QualityResultCodes qualityResultCodes) : base(qualityCheckResultService)
        {
            _dialogService = dialogService;
            _qualityCheckListService = qualityCheckListService;
            _loginUser = loginUser;

            #region command definitions
            NewCommand = new DelegateCommand(OnNew);
            DeleteCommand = new DelegateCommand(OnDelete);
            RefreshCommand = new DelegateCommand(OnRefresh);
            SaveCommand = new DelegateCommand(OnSave);
            EditCommand = new DelegateCommand(OnEdit);
            CancelCommand = new DelegateCommand(OnCancel);
            AddQualityCheckResultCommand = new DelegateCommand(OnAddQualityCheckResultDetails);
            DeleteQualityCheckResultCommand = new DelegateCommand(OnDeleteQualityCheckResultDetails);
            SelectionChangedCommand = new DelegateCommand(OnSelectionChangedQualityCheckResult);
            #endregion

            _qualityCheckTypeCodes = qualityCheckTypeCodes;
            _qualityResultTypeCodes = qualityResultTypeCodes;
            _qualityResultCodes = qualityResultCodes;

            Title = (string)Application.Current.Resources["Title.ProductionQualityCheckResult"];
        }

        #region commands
        public DelegateCommand NewCommand { get; private set; }
        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand RefreshCommand { get; private set; }
        public DelegateCommand EditCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand AddQualityCheckResultCommand { get; private set; }
        public DelegateCommand DeleteQualityCheckResultCommand { get; private set; }
        public DelegateCommand SelectionChangedCommand { get; private set; }
        #endregion

        #region properties
        public ProductionOrder ProductionOrder
        {
            get => _productionOrder;
            set => SetProperty(ref _productionOrder, value);
        }

        public bool Nothing
        {
            get => _nothing;
            set => SetProperty(ref _nothing, value);
        }

        /// <summary>
        /// Starts read-only so nothing can be edited until New or Edit is used.
        /// </summary>
        private bool _isReadOnly = true;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Keeps IsEnabled as the opposite of IsReadOnly on every assignment.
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

        public Code QualityCheckType
        {
            get => _qualityCheckType;
            set => SetProperty(ref _qualityCheckType, value);
        }

        public ProductionQualityCheckResult SelectedEntity
        {
            get { return selectedEntity; }
            set { SetProperty(ref selectedEntity, value); }
        }

        public ProductionQualityCheckResultDetails SelectedProductionQualityCheckResultDetails
        {
            get => _selectedProductionQualityCheckResultDetails;
            set => SetProperty(ref _selectedProductionQualityCheckResultDetails, value);
        }

        public ICollectionView ProductionQualityCheckResultDetailsCollection
        {
            get => _productionQualityCheckResultDetailsCollection;
            set => SetProperty(ref _productionQualityCheckResultDetailsCollection, value);
        }


        /// <summary>
        /// Collection view filter that hides lines marked Delete until a save removes them; every
        /// other line, whatever its Action, stays visible.
        /// </summary>
        private bool Filter(object productionQualityCheckResultDetails)
        {
            ProductionQualityCheckResultDetails productionQualityCheckResultDetail = productionQualityCheckResultDetails as ProductionQualityCheckResultDetails;
            
            if (productionQualityCheckResultDetail.Action == ListAction.Delete)
                return false;
            else
                return true;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Set when a declined selection change restores previousEntity, so the selection-changed
        /// handler fired by that restore does not reload or prompt again.
        /// </summary>
        private bool _isCancelled = false;

        /// <summary>
        /// Starts a new result in edit mode, seeded with one line per checkpoint of the check list.
        /// </summary>
        private void OnNew()
        {
            IsReadOnly = false;
            IsEditable = true;

            // The header is marked Insert and takes the order, check type and check list from the
            // dialog; its date is the current local time.
            SelectedEntity = new ProductionQualityCheckResult()
            {
                Action = ListAction.Insert,
                ProductionOrder = ProductionOrder,
                QualityCheckType = QualityCheckType,
                QualityCheckList = _qualityCheckList,
                QualityCheckDate = DateTime.Now
            };

            _qualityCheckList = _qualityCheckListService.GetQualityCheckListByID(_qualityCheckList.QualityCheckListID);

            // Subscribed before the lines are added, so each seeded line gets its PropertyChanged
            // hooked through OnCollectionChanged.
            SelectedEntity.ProductionQualityCheckResultDetailsList.CollectionChanged += OnCollectionChanged;

            // Each seeded line starts with Qty 1 and IsOriginal true, which
            // OnDeleteQualityCheckResultDetails later refuses to delete. It receives only the
            // quality values whose value type ID equals its checkpoint's.
            foreach (var qualityCheckPoint in _qualityCheckList.QualityCheckPoints)
            {
                SelectedEntity.ProductionQualityCheckResultDetailsList.Add(
                    new ProductionQualityCheckResultDetails()
                    {
                        Action = ListAction.Insert,
                        IsOriginal = true,
                        Qty = 1,
                        _qualityResultTypeCodes = _qualityResultTypeCodes,
                        _qualityResultCodes = _qualityResultCodes,
                        QualityCheckPoint = qualityCheckPoint,
                        QualityValues = new ObservableCollection<QualityValue>(
                                qualityValues.Where(qv => qv.QualityValueType.QualityValueTypeID == qualityCheckPoint.QualityValueType?.QualityValueTypeID)
                            )
                    }
                );
            }

            // The default view is rebuilt and filtered after the lines are in place, so lines
            // marked Delete stay hidden.
            ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
            ProductionQualityCheckResultDetailsCollection.Filter = Filter;

            previousEntity = SelectedEntity;
        }

        /// <summary>
        /// Recomputes the header's SamplingQty and PassedQty whenever a line's Qty or Result
        /// changes. Other property names are ignored.
        /// </summary>
        private void OnDetailsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Qty") || e.PropertyName.Equals("Result"))
            {
                try
                {
                    // Sampling is the largest per-checkpoint sum of Qty over lines that have a
                    // Result and are not marked Delete. Passed is the smallest per-checkpoint sum minus that checkpoint's
                    // "Failed" Qty. Example: checkpoint A has lines of 2 (Passed) and 3 (Failed),
                    // and B has 4 (Passed). SamplingQty = max(5, 4) = 5 and PassedQty = min(5 - 3,
                    // 4) = 2.
                    SelectedEntity.SamplingQty = SelectedEntity.ProductionQualityCheckResultDetailsList
                    .Where(d => d.Result != null && d.Action != ListAction.Delete).GroupBy(d => d.QualityCheckPoint)
                    .Select(grouping => grouping.Sum(d => d.Qty)).Max(n => n);
                
                    // Lines whose Result CodeName is "Failed" are subtracted; any other result
                    // counts as passed.
                    SelectedEntity.PassedQty = SelectedEntity.ProductionQualityCheckResultDetailsList
                        .Where(d => d.Result != null && d.Action != ListAction.Delete).GroupBy(d => d.QualityCheckPoint)
                        .Select(grouping => (grouping.Sum(d => d.Qty) - 
                                             grouping.Where(d => d.Result.CodeName.Equals("Failed")).Sum(d => d.Qty))).Min(n => n);

                }
                catch { }
            }              
        }

        /// <summary>
        /// Keeps detail lines hooked to OnDetailsPropertyChanged as they come and go. Removed lines
        /// are unhooked and added lines are hooked, so only lines in the list drive the totals.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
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

        /// <summary>
        /// Acts only when a result is selected; when it has no detail lines, an information dialog
        /// says so.
        /// </summary>
        private void OnDelete()
        {
            if (selectedEntity != null)
            {
                var parameters = new DialogParameters();
                var message = "";

                if (SelectedEntity.ProductionQualityCheckResultDetailsList.Count == 0)
                {
                    parameters = new DialogParameters();
                    message = (string)Application.Current.Resources["Information.NoProductionQualityCheckResultDetails"];

                    parameters.Add("Message", message);

                    _dialogService.ShowDialog("InformationDialog", parameters, (r) =>
                    {
                        if (r.Result == ButtonResult.OK)
                        {

                        }
                    });
                }
            }
        }

        /// <summary>
        /// Reloads the results of the order, selects the first one and loads its lines. When there
        /// are none, the selection is left as it was.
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
        /// Switches to edit mode without changing the selected result or its lines.
        /// </summary>
        private void OnEdit()
        {
            IsReadOnly = false;
            IsEditable = true;
        }

        /// <summary>
        /// Validates, saves through the service and then tidies the lines and returns to read-only
        /// mode.
        /// </summary>
        private void OnSave()
        {
            #region Validate data
            bool hasError = false;

            SelectedEntity.ValidateProperties();
            if (!hasError && SelectedEntity.HasErrors)
            {
                hasError = true;
            }

            // Every line is validated even after an error is found, so each line can show its own
            // errors; hasError only records that one occurred.
            foreach (var qcrd in SelectedEntity.ProductionQualityCheckResultDetailsList)
            {
                qcrd.ValidateProperties();
            
                if (!hasError && qcrd.HasErrors)
                {
                    hasError = true;
                }
            }

            if (hasError)
                return;
            #endregion

            var parameters = new DialogParameters();
            var message = "";

            // A result with no lines is not saved; the user is told and the dialog stays in edit
            // mode.
            if (SelectedEntity.ProductionQualityCheckResultDetailsList.Count == 0)
            {
                parameters = new DialogParameters();
                message = (string)Application.Current.Resources["Information.NoProductionQualityCheckResultDetails"];

                parameters.Add("Message", message);

                _dialogService.ShowDialog("InformationDialog", parameters, (r) =>
                {
                    if (r.Result == ButtonResult.OK)
                    {
                        return;
                    }
                });
            }
            else
            {
                var errorMessage = "";
                var showError = false;

                // The service reports failure by filling errorMessage. An empty string means
                // success.
                _service.SaveProductionQualityCheckResult(SelectedEntity, _loginUser, ref errorMessage);

                // On failure the message is shown and the method returns before the lines are
                // changed, leaving edit mode and all Actions intact for another try.
                if (!errorMessage.Equals(""))
                {
                    parameters = new DialogParameters();
                    parameters.Add("Message", errorMessage);
                    _dialogService.ShowDialog("InformationDialog", parameters, null);
                    showError = true;
                }

                if (showError == true)
                {
                    return;
                }

                // Lines marked Delete are dropped now that they are saved. Walking backwards keeps
                // the remaining indices valid; for example, removing index 3 of 5 leaves indices 0
                // to 2 still to visit unchanged.
                for (var i = SelectedEntity.ProductionQualityCheckResultDetailsList.Count - 1; i >= 0; i--)
                {
                    if (SelectedEntity.ProductionQualityCheckResultDetailsList[i].Action == ListAction.Delete)
                    {
                        SelectedEntity.ProductionQualityCheckResultDetailsList.RemoveAt(i);
                    }
                }

                ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
                ProductionQualityCheckResultDetailsCollection.Filter = Filter;

                // A newly inserted result is added to EntityList only when no entry has its ID. A
                // result that was already listed is not added twice.
                if (EntityList == null) EntityList = new ObservableCollection<ProductionQualityCheckResult>();
                if (!EntityList.Any(el => el.ProductionQualityCheckResultID == SelectedEntity.ProductionQualityCheckResultID))
                    EntityList.Add(SelectedEntity);

                SetInitialization();

                parameters = new DialogParameters();
                message = (string)Application.Current.Resources["Information.Saved"];
                parameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", parameters, (r) =>
                {
                    if (r.Result == ButtonResult.OK)
                    {

                    }
                });

                IsReadOnly = true;
                IsEditable = false;
            }
        }

        /// <summary>
        /// Leaves edit mode and reselects the first listed result, asking first when the selected
        /// result is marked Insert or Update.
        /// </summary>
        private void OnCancel()
        {
            bool cancel = true;
            if ((SelectedEntity != null) && (SelectedEntity.Action == ListAction.Insert || SelectedEntity.Action == ListAction.Update))
            {
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Question.ProceedEvenDataChanged"];
                
                parameters.Add("Message", message);

                // ShowDialog shows the confirmation modally, so the callback has set cancel by the
                // time it is checked below; any answer but Yes keeps the current edits.
                _dialogService.ShowDialog("ConfirmationDialog", parameters, (r) =>
                {
                    if (r.Result != ButtonResult.Yes)
                        cancel = false;
                });
            }

            if (cancel)
            {
                // Cleared first so that, with an empty EntityList, an abandoned new result is not
                // left selected.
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
        /// Reads _qualityCheckList, which OnDialogOpened sets, so it needs the dialog parameters
        /// first. The quality values load before the lines, because GetQualityCheckResultDetails
        /// passes them to the service.
        /// </summary>
        protected override sealed void OnLoad()
        {
            qualityValues = _qualityCheckListService.GetQualityValues(_qualityCheckList.QualityCheckListID);
            GetProductionQualityCheckResultByProductionOrder();

            if (EntityList != null && EntityList.Count > 0)
            {
                SelectedEntity = EntityList[0];
                previousEntity = SelectedEntity;

                GetQualityCheckResultDetails();
            }

            SetInitialization();

            IsReadOnly = true;
            IsEditable = false;
        }

        /// <summary>
        /// Adds an extra line for the same checkpoint directly after the selected line. For
        /// example, a selection at index 2 puts the new line at 3, and a selection not in the list
        /// gives index -1 and puts it at 0.
        /// </summary>
        private void OnAddQualityCheckResultDetails()
        {
            if (SelectedProductionQualityCheckResultDetails == null) return;
            var index = SelectedEntity.ProductionQualityCheckResultDetailsList.IndexOf(SelectedProductionQualityCheckResultDetails);
            SelectedEntity.ProductionQualityCheckResultDetailsList.Insert(index + 1,
                                                                    new ProductionQualityCheckResultDetails()
                                                                    {
                                                                        Action = ListAction.Insert,
                                                                        IsOriginal = false,
                                                                        _qualityResultTypeCodes = _qualityResultTypeCodes,
                                                                        _qualityResultCodes = _qualityResultCodes,
                                                                        QualityCheckPoint = SelectedProductionQualityCheckResultDetails.QualityCheckPoint,
                                                                        QualityValues = SelectedProductionQualityCheckResultDetails.QualityValues
                                                                    }
                                                                );

            // The collection and its filtered view are hooked again after the insert, so the grid
            // shows the new line.
            SelectedEntity.ProductionQualityCheckResultDetailsList.CollectionChanged += OnCollectionChanged;
            ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
            ProductionQualityCheckResultDetailsCollection.Filter = Filter;
        }

        /// <summary>
        /// Deletes the selected extra line. Lines seeded from the check list (IsOriginal) are
        /// refused with an information dialog.
        /// </summary>
        private void OnDeleteQualityCheckResultDetails()
        {
            if (SelectedProductionQualityCheckResultDetails == null) return;
            if (SelectedProductionQualityCheckResultDetails.IsOriginal) {
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Information.CannotDeleteDatails"];

                parameters.Add("Message", message);

                _dialogService.ShowDialog("InformationDialog", parameters, (r) =>
                {

                });

                return;
            }
            
            // An unsaved Insert line is removed outright. A stored None line is only marked
            // Delete and hidden until save. A line in any other state is left as it is.
            if (SelectedProductionQualityCheckResultDetails.Action == ListAction.Insert)
            {
                SelectedEntity.ProductionQualityCheckResultDetailsList.Remove(SelectedProductionQualityCheckResultDetails);
            }
            else if (SelectedProductionQualityCheckResultDetails.Action == ListAction.None)
            {
                SelectedProductionQualityCheckResultDetails.Action = ListAction.Delete;
            }

            // The view is rebuilt so a line now marked Delete drops out through Filter.
            ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
            ProductionQualityCheckResultDetailsCollection.Filter = Filter;
            // Recalculates the totals, because a removed or Delete-marked line no longer counts
            // towards them.
            OnDetailsPropertyChanged(this, new PropertyChangedEventArgs("Qty"));
        }

        /// <summary>
        /// Fetches the selected result's lines from the service, replacing its list, and hooks both
        /// the collection and each line already in it. CollectionChanged alone would miss lines
        /// that were present before the subscription.
        /// </summary>
        private void GetQualityCheckResultDetails()
        {
            if (SelectedEntity != null)
            {
                SelectedEntity.ProductionQualityCheckResultDetailsList = 
                    _service.GetProductionQualityCheckResultDetailsList(SelectedEntity.ProductionQualityCheckResultID, qualityValues);
                SelectedEntity.ProductionQualityCheckResultDetailsList.CollectionChanged += OnCollectionChanged;

                foreach (INotifyPropertyChanged qcrd in SelectedEntity.ProductionQualityCheckResultDetailsList)
                {
                    qcrd.PropertyChanged += OnDetailsPropertyChanged;
                }

                SetInitialization();
                ProductionQualityCheckResultDetailsCollection = CollectionViewSource.GetDefaultView(SelectedEntity.ProductionQualityCheckResultDetailsList);
                ProductionQualityCheckResultDetailsCollection.Filter = Filter;
            }

            // Runs even when nothing is selected, so previousEntity becomes null and the next
            // selection change has nothing to protect.
            previousEntity = SelectedEntity;
            _isCancelled = false;
        }

        /// <summary>
        /// Handles a grid selection change. It loads the new result's lines, or, if the previous
        /// result has unsaved changes and the user does not answer Yes, puts the previous selection
        /// back.
        /// </summary>
        private void OnSelectionChangedQualityCheckResult()
        {
            bool proceed = true;
            // _isCancelled is set when restoring the previous selection below; that selection
            // keeps its edited lines and is not reloaded. Both header and line Actions count as
            // unsaved changes; with no previous entity there is nothing to lose.
            if (_isCancelled)
            {
                _isCancelled = false;
                // Ignores the change raised by the restore itself. A later, different selection
                // goes on to the normal checks.
                if (SelectedEntity == previousEntity) return;
            }
            if (previousEntity != null && ((previousEntity.Action == ListAction.Insert || previousEntity.Action == ListAction.Update || 
                                   previousEntity.Action == ListAction.Delete || 
                                 previousEntity.ProductionQualityCheckResultDetailsList.Any(pqcrd => pqcrd.Action == ListAction.Insert || 
                                                                                                     pqcrd.Action == ListAction.Update || 
                                                                                                     pqcrd.Action == ListAction.Delete)))) 
            {
                var parameters = new DialogParameters();
                var message = (string)Application.Current.Resources["Question.ProceedEvenDataChanged"];

                parameters.Add("Message", message);

                _dialogService.ShowDialog("ConfirmationDialog", parameters, (r) =>
                {
                    if (r.Result != ButtonResult.Yes)
                        proceed = false;
                });
            } 

            if (proceed)
                GetQualityCheckResultDetails();
            else
            {
                // Set before SelectedEntity changes, because that assignment can raise this
                // handler again from the view.
                _isCancelled = true;
                SelectedEntity = previousEntity;
            }

        }

        /// <summary>
        /// Sets IsInitialized on the selected header and on each of its lines. ToList takes a copy
        /// of the lines so ForEach can be used.
        /// </summary>
        private void SetInitialization()
        {
            if (SelectedEntity != null)
            {
                SelectedEntity.IsInitialized = true;
                SelectedEntity.ProductionQualityCheckResultDetailsList.ToList()
                    .ForEach(pqcrd => pqcrd.IsInitialized = true);
            }
        }

        #endregion

        #region public and protected methods
        /// <summary>
        /// Loads the results for the order and check type name. Nothing becomes true when the
        /// service returns null or an empty list.
        /// </summary>
        private void GetProductionQualityCheckResultByProductionOrder()
        {
            EntityList = _service.GetProductionQualityCheckResultByProductionOrder(ProductionOrder, _qualityCheckTypeName);
            Nothing = EntityList == null || EntityList.Count == 0;
        }

        /// <summary>
        /// Maps the command parameter to the dialog result, ignoring case: "True" gives OK, "false"
        /// gives Cancel, and null or any other text gives None. No parameters are returned to the
        /// caller.
        /// </summary>
        protected override sealed void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;

            if (parameter?.ToLower() == "true")
                result = ButtonResult.OK;
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            var parameters = new DialogParameters();
            RaiseRequestClose(new DialogResult(result, parameters));
        }

        /// <summary>
        /// Reads the order, check list and check type name given by the opener. The code whose
        /// CodeName equals that name becomes QualityCheckType, and it is null when no code matches.
        /// </summary>
        public override sealed void OnDialogOpened(IDialogParameters parameters)
        {
            ProductionOrder = parameters.GetValue<ProductionOrder>("ProductionOrder");
            _qualityCheckList = parameters.GetValue<QualityCheckList>("QualityCheckList");
            _qualityCheckTypeName = parameters.GetValue<string>("QualityCheckType");
            QualityCheckType = _qualityCheckTypeCodes.ListOfCodes.ToList()
                .Find(c => c.CodeName.Equals(_qualityCheckTypeName));
        }
        #endregion
    }
}
