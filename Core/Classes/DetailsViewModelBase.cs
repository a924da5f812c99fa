using BELTATRO.Core.Interfaces;
using Prism.Events;
using Prism.Regions;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Common root of the details bases: one entity, its service, the login user, the event
    /// aggregator for the XUpdatedEvents and the read-only/empty state of the form.
    /// </summary>
    public abstract class DetailsViewModelBase<TEntity, TService> : ViewModelBase
    {
        protected TEntity _entity;
        protected TService _entityService;
        protected ILoginUser _loginUser;
        protected IEventAggregator _eventAggregator;
        // Identity hash of the list that asked, sent back in the published events.
        protected int _hashcode;
        private bool _isReadOnly;
        private bool _isEnabled;
        private bool _nothing;

        protected DetailsViewModelBase(TService service, ILoginUser loginUser, IEventAggregator eventAggregator)
        {
            _entityService = service;
            _loginUser = loginUser;
            _eventAggregator = eventAggregator;
        }

        /// <summary>Does not attach the change handler; subclasses call setEventHandler.</summary>
        public TEntity Entity
        {
            get { return _entity; }
            set { SetProperty(ref _entity, value); }
        }

        /// <summary>Also sets IsEnabled to the opposite.</summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                SetProperty(ref _isReadOnly, value);
                IsEnabled = !value;
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        /// <summary>True shows the empty state (the list has no entity).</summary>
        public bool Nothing
        {
            get { return _nothing; }
            set { SetProperty(ref _nothing, value); }
        }

        /// <summary>One details view serves every request; the sender's "HashCode" is kept.</summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            _hashcode = navigationContext.Parameters.GetValue<int>("HashCode");
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
