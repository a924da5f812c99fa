/*
 * Edits a worker and, for an organization, the list of member workers. The navigation parameter
 * "Command" chooses the mode: New creates an Organization worker, Show loads one read-only by ID,
 * Edit unlocks the current one, and Save adds or updates it through the service and publishes
 * WorkerUpdatedEvent. Members are added through the WorkerListDialog and removed with OnDelete.
 * Rows are tagged with ListAction (Insert, Delete, None) instead of being dropped, so the service
 * can see what changed. The collection view uses Filter to hide rows tagged Delete.
 * ConfirmNavigationRequest asks before leaving when there are unsaved changes, and it refuses a
 * Save navigation whenever ValidateProperties returns true.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// The ViewModel class to manage the details of the worker. 
    /// </summary>
    public class WorkerDetailsViewModel
                                     : ListDetailsViewModelBase<Worker, IWorkerService>, INavigationAware, IConfirmNavigationRequest
    {
        #region Fields
        private IDialogService _dialogService;
        private WorkerTypeCodes _workerTypeCodes;
        private String _workerType;
        #endregion

        #region Properties
        public DelegateCommand WorkerTypeSelectionChangedCommand { get; private set; }


        public WorkerTypeCodes WorkerTypeList
        {
            get { return _workerTypeCodes; }
            set { SetProperty(ref _workerTypeCodes, value); }
        }

        public string WorkerType
        {
            get => _workerType;
            set => SetProperty(ref _workerType, value);
        }
        #endregion

        #region Constructors 
        public WorkerDetailsViewModel(IWorkerService workerService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService, WorkerTypeCodes workerTypeCodes) : base(workerService, loginUser, ea)
        {
            this._dialogService = dialogService;
            this._workerTypeCodes = workerTypeCodes;
            this.WorkerTypeSelectionChangedCommand = new DelegateCommand(this.OnWorkerTypeSelectionChanged);
        }
        #endregion


        /// <summary>
        /// The grid binds to this view rather than to WorkerList directly, so that a filter can be
        /// attached to it.
        /// </summary>
        private ICollectionView _workerCollection;
        public ICollectionView WorkerCollection
        {
            get { return _workerCollection; }
            set { SetProperty(ref _workerCollection, value); }
        }

        /// <summary>
        /// Only rows tagged Delete are hidden; rows tagged Insert or None stay visible. Every item
        /// is expected to be a Worker.
        /// </summary>
        private bool Filter(object worker)
        {
            Worker c;
            c = worker as Worker;
            if (c.Action == ListAction.Delete) return false;
            else return true;
        }


        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            // Navigation goes ahead by default. The dialog callback can set it to false, and it
            // must have run before continuationCallback is called.
            bool result = true;
            string command = navigationContext.Parameters.GetValue<string>("Command");

            if (IsChanged && (!command.Equals("Save")))
            {
                IDialogParameters parameters = new DialogParameters();
                parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);
                this._dialogService.ShowDialog("ConfirmationDialog", parameters, r =>
                {
                    // Any answer other than Yes, including closing the dialog, keeps the user on
                    // this page.
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            else if (command.Equals("Save"))
            {
                // For a Save command, a true result from ValidateProperties stops the navigation,
                // so the save is not carried out.
                if (_entity.ValidateProperties())
                {
                    result = false;
                }
            }

            continuationCallback(result);
        }

        private void OnWorkerTypeSelectionChanged()
        {
            // With no worker type chosen, WorkerType keeps its previous text.
            if (Entity.WorkerType != null)
                WorkerType = Entity.WorkerType.CodeName;
        }
        #region INavigation 

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            string command = navigationContext.Parameters.GetValue<string>("Command");
            // The hash code is passed back in the published event together with the worker ID.
            int hashCode = navigationContext.Parameters.GetValue<int>("HashCode");

            WorkerType = navigationContext.Parameters.GetValue<string>("WorkerType");

            int workerID = -1;

            switch (command)
            {
                case "New":
                    {
                        IsReadOnly = false;
                        Entity = new Worker();
                        // The handler is attached before any further changes, so edits made from
                        // here on reach the view model's change tracking.
                        Entity.setEventHandler(_propertyChangedEventHandler);
                        WorkerCollection = CollectionViewSource.GetDefaultView(Entity.WorkerList);
                        // The new worker defaults to the "Organization" code; if no code has that
                        // name, Find returns null.
                        Entity.WorkerType = _workerTypeCodes.ListOfCodes.ToList().Find(c => c.CodeName == "Organization");
                        // Reset after the setup assignments, so a fresh worker starts out
                        // unchanged.
                        IsChanged = false;
                        break;
                    }
                case "Show":
                    {
                        IsReadOnly = true;
                        // An EntityCount of zero means there is nothing to show. Entity then stays
                        // as it was and Nothing is set.
                        if (navigationContext.Parameters.GetValue<int>("EntityCount") != 0)
                        {
                            workerID = navigationContext.Parameters.GetValue<int>("WorkerID");
                            Entity = this._entityService.GetWorkerByID(workerID);
                            Entity.setEventHandler(_propertyChangedEventHandler);
                            Nothing = false;
                        }
                        else
                            Nothing = true;
                        IsReadOnly = true;
                        // With no entity, no view is produced, and the next line skips setting the
                        // filter.
                        WorkerCollection = CollectionViewSource.GetDefaultView(Entity?.WorkerList);
                        if (WorkerCollection != null) WorkerCollection.Filter = Filter;
                        IsChanged = false;
                        break;
                    }
                case "Edit":
                    {
                        IsReadOnly = false;
                        IsChanged = false;
                        // Edit reuses the entity already loaded by Show or New; it only unlocks
                        // the form and clears the changed flag.
                        _entity.IsInitialized = true;
                        break;
                    }
                case "Save":
                    {
                        // An individual worker cannot hold members, so its list is emptied before
                        // it is sent to the service.
                        if (_entity.WorkerType.CodeName == "Individual")
                        {
                            _entity.WorkerList = new ObservableCollection<Worker>();
                        }

                        // A WorkerID of 0 marks a worker not yet stored. If AddWorker also returns
                        // 0, the form stays editable and no event is published.
                        if (_entity.WorkerID == 0)
                        {
                            int workerId = this._entityService.AddWorker(this._entity, this._loginUser);
                            if (workerId != 0)
                            {
                                this._entity.WorkerID = workerId;

                                IsReadOnly = true;
                                IsChanged = false;

                                this._eventAggregator.GetEvent<WorkerUpdatedEvent>().Publish(new EventArgsStrInt("NEW", workerId, hashCode));
                            }
                        }
                        else
                        {
                            this._entityService.UpdateWorker(this._entity, this._loginUser);
                            IsReadOnly = true;
                            IsChanged = false;

                            this._eventAggregator.GetEvent<WorkerUpdatedEvent>().Publish(new EventArgsStrInt("Update", this._entity.WorkerID, hashCode));
                        }
                        // The view is rebuilt without a filter; for individuals WorkerList is empty
                        // at this point.
                        WorkerCollection = CollectionViewSource.GetDefaultView(Entity.WorkerList);
                        Nothing = false;
                        break;
                    }
            }
        }

        #region "New, Delete, Refresh Action"
        protected sealed override void OnNew()
        {
            IDialogParameters parameters = new DialogParameters();

            // Current members, leaving out rows tagged Delete, are passed as Filters so the dialog
            // shows them as not selectable; only individuals are offered, and several may be
            // picked.
            parameters.Add("Filters", Entity.WorkerList.Where(p => p.Action != ListAction.Delete).ToList());
            parameters.Add("WorkerType", "Individual");
            parameters.Add("Mode", "MultiSelect");
            this._dialogService.ShowDialog("WorkerListDialog", parameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters resultParameters = r.Parameters;

                    if (Entity.WorkerList == null)
                        Entity.WorkerList = new ObservableCollection<Worker>();

                    System.Collections.Generic.List<Worker> selectedWorkers = resultParameters.GetValue<System.Collections.Generic.List<Worker>>("SelectedWorkers");

                    // Selected workers are merged by WorkerID. A worker already in the list, such
                    // as one tagged Delete, goes back to None instead of being added twice, and
                    // new ones are tagged Insert. For example, a list with A(Delete) and a
                    // selection of A and B gives A(None) and B(Insert).
                    foreach (var w in selectedWorkers)
                    {
                        bool isInDetailList = false;
                        foreach (var listedWorker in Entity.WorkerList)
                        {
                            if (listedWorker.WorkerID == w.WorkerID)
                            {
                                isInDetailList = true;
                                listedWorker.Action = ListAction.None;
                            }
                        }
                        if (!isInDetailList)
                        {
                            w.Action = ListAction.Insert;
                            Entity.WorkerList.Add(w);
                        }
                        isInDetailList = false;
                    }
                    // The list is replaced by a sorted copy, so the collection view has to be
                    // recreated for the grid to see it, with the filter that hides deleted rows.
                    Entity.WorkerList = new ObservableCollection<Worker>(Entity.WorkerList.OrderBy(p => p.WorkerName));

                    WorkerCollection = CollectionViewSource.GetDefaultView(Entity.WorkerList);
                    WorkerCollection.Filter = Filter;

                    // Listeners are notified under the name "DetailList", not WorkerList.
                    this.OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
                }
            });
        }

        protected sealed override void OnDelete()
        {
            // With no row checked, an information message is shown and the list is left unchanged.
            if (!Entity.WorkerList.Any(w => w.IsSelected == true))
            {
                IDialogParameters parameters = new DialogParameters();
                string message = (string)Application.Current.Resources["Information.NotSelected"];
                parameters.Add("Message", message);
                this._dialogService.ShowDialog("InformationDialog", parameters, r =>
                {
                });
            }
            else
            {
                // The loop runs over a copy because Remove changes WorkerList while it is being
                // walked.
                foreach (Worker worker in Entity.WorkerList.ToList())
                {
                    if (worker.IsSelected)
                    {
                        // Stored rows are only tagged Delete so their removal can still be saved.
                        // Rows tagged Insert were never stored, so they are simply dropped. Rows
                        // with any other action are left alone.
                        if (worker.Action == ListAction.None)
                        {
                            worker.Action = ListAction.Delete;
                            worker.IsSelected = false;
                        }
                        else if (worker.Action == ListAction.Insert)
                        {
                            Entity.WorkerList.Remove(worker);
                        }
                    }
                }
                // The view is rebuilt and the filter set again, so the rows just tagged Delete
                // disappear from the grid.
                WorkerCollection = CollectionViewSource.GetDefaultView(Entity.WorkerList);
                WorkerCollection.Filter = Filter;
            }
        }

        protected sealed override void OnRefresh()
        {
            // Refresh runs the current filter again over the existing WorkerList.
            WorkerCollection.Refresh();
        }
        #endregion
        bool INavigationAware.IsNavigationTarget(NavigationContext navigationContext)
        {
            return base.IsNavigationTarget(navigationContext);
        }

        void INavigationAware.OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
        }
        #endregion


    }
}
