using BELTATRO.Core.Interfaces;
using Prism.Commands;
using Prism.Events;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Details view of a list screen, driven by navigation requests ("Command" = New, Show, Edit,
    /// Save); New, Delete and Refresh act on its own child grid.
    /// </summary>
    public abstract class ListDetailsViewModelBase<TEntity, TService> : DetailsViewModelBase<TEntity, TService>
    {
        protected ListDetailsViewModelBase(TService service, ILoginUser loginUser, IEventAggregator eventAggregator)
            : base(service, loginUser, eventAggregator)
        {
            NewCommand = new DelegateCommand(OnNew);
            DeleteCommand = new DelegateCommand(OnDelete);
            RefreshCommand = new DelegateCommand(OnRefresh);
        }

        public DelegateCommand NewCommand { get; private set; }
        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand RefreshCommand { get; private set; }

        protected virtual void OnNew()
        {
        }

        protected virtual void OnDelete()
        {
        }

        protected virtual void OnRefresh()
        {
        }
    }
}
