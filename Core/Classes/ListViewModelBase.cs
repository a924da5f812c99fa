using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Base of the list screens: the entity list and its selection, the paging counters, the
    /// update events of the details views (OnUpdate) and the details navigation callback.
    /// A change of SelectedEntity calls OnSelectionChanged; writing _selectedEntity does not.
    /// </summary>
    public abstract class ListViewModelBase<TEntity, TService> : ViewModelBase
    {
        protected ObservableCollection<TEntity> _entityList = new ObservableCollection<TEntity>();
        protected TEntity _selectedEntity;
        // The entity selected before New, shown again when the New is cancelled.
        protected TEntity _previousEntity;
        // One-shot: a non-empty status makes the next OnSelectionChanged skip its navigation.
        protected string _status = "";
        protected string _title;
        // The ID saved in the details view; the next query selects it once and resets it to 0.
        protected int _updatedID;
        protected uint _pageNumber;
        protected uint _pageRowCount;
        protected uint _numberOfTotalRows;
        protected uint _numberOfFilteredRows;
        protected TService _service;
        protected IRegionManager _regionManager;
        protected ILoginUser _loginUser;
        private string _numberOfRows;
        private bool _isEditable;
        private bool _isRefresh;

        protected ListViewModelBase(IEventAggregator eventAggregator, TService service, IRegionManager regionManager, ILoginUser loginUser)
        {
            _service = service;
            _regionManager = regionManager;
            _loginUser = loginUser;

            LoadedCommand = new DelegateCommand(OnLoad);
            NewCommand = new DelegateCommand(OnNew);
            DeleteCommand = new DelegateCommand(OnDelete);
            RefreshCommand = new DelegateCommand(OnRefresh);
            SelectItemCommand = new DelegateCommand(OnSelectItem);
        }

        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand NewCommand { get; private set; }
        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand RefreshCommand { get; private set; }
        public DelegateCommand SelectItemCommand { get; private set; }

        public ObservableCollection<TEntity> EntityList
        {
            get { return _entityList; }
            set { SetProperty(ref _entityList, value); }
        }

        public TEntity SelectedEntity
        {
            get { return _selectedEntity; }
            set
            {
                if (SetProperty(ref _selectedEntity, value))
                    OnSelectionChanged();
            }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string NumberOfRows
        {
            get { return _numberOfRows; }
            set { SetProperty(ref _numberOfRows, value); }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set { SetProperty(ref _isEditable, value); }
        }

        /// <summary>Every set (the sort commands flip it) runs the query again.</summary>
        public bool IsRefresh
        {
            get { return _isRefresh; }
            set
            {
                SetProperty(ref _isRefresh, value);
                GetEntitiesByFilter();
            }
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnNew()
        {
        }

        protected virtual void OnDelete()
        {
        }

        protected virtual void OnRefresh()
        {
        }

        protected virtual void OnSelectItem()
        {
        }

        protected virtual void OnSelectionChanged()
        {
        }

        protected virtual void GetEntitiesByName()
        {
        }

        protected virtual void GetEntitiesByFilter()
        {
            GetEntitiesByName();
        }

        /// <summary>A successful navigation ends edit mode.</summary>
        protected void selectionNavigationCallback(NavigationResult nr)
        {
            if (nr.Result == true)
                IsEditable = false;
        }

        /// <summary>
        /// Subscribed to the XUpdatedEvent of the details view. Only events carrying this
        /// instance's identity hash count. After "NEW" or "Update" the list is queried again with
        /// the saved ID to select and a status that keeps that selection from navigating the
        /// details view, which already shows the entity. "CANCEL" changes nothing here.
        /// </summary>
        protected void OnUpdate(EventArgsStrInt e)
        {
            if (e.HashCode != RuntimeHelpers.GetHashCode(this) || e.Action == "CANCEL")
                return;
            _updatedID = e.ID;
            _status = e.Action;
            _selectedEntity = default(TEntity);
            GetEntitiesByFilter();
            // Reset in case the saved row was not in the result and nothing consumed them.
            _updatedID = 0;
            _status = "";
        }
    }
}
