using System.ComponentModel;
using BELTATRO.Core.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Master list of a master/details screen whose details view lives in a region: adds Edit,
    /// Save and Cancel, which the subclasses send to the details view as navigation requests,
    /// and a SearchText that queries again on change.
    /// </summary>
    public abstract class ListBoxViewModelBase<TEntity, TService> : ListViewModelBase<TEntity, TService>
    {
        protected string _searchText = "";

        protected ListBoxViewModelBase(IEventAggregator eventAggregator, TService service, IRegionManager regionManager, ILoginUser loginUser)
            : base(eventAggregator, service, regionManager, loginUser)
        {
            // Edit keeps the selection as _previousEntity, as an accepted New does, so that Cancel shows it again.
            EditCommand = new DelegateCommand(() => { _previousEntity = _selectedEntity; OnEdit(); });
            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(OnCancel);
            PropertyChanged += OnSearchTextChanged;
        }

        public DelegateCommand EditCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        protected virtual void OnEdit()
        {
        }

        protected virtual void OnSave()
        {
        }

        protected virtual void OnCancel()
        {
        }

        protected virtual void OnSearchTextChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SearchText")
                GetEntitiesByName();
        }

        /// <summary>A save the details view refuses puts the list back into edit mode.</summary>
        protected void saveNavigationCallback(NavigationResult nr)
        {
            if (nr.Result == false)
                IsEditable = true;
        }

        /// <summary>
        /// A New the details view accepts starts edit mode; the current selection is kept as
        /// _previousEntity so that Cancel can show it again.
        /// </summary>
        protected void newNavigationCallback(NavigationResult nr)
        {
            if (nr.Result == true)
            {
                IsEditable = true;
                _previousEntity = _selectedEntity;
            }
        }
    }
}
