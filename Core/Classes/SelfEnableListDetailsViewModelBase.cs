using BELTATRO.Core.Interfaces;
using Prism.Events;

namespace BELTATRO.Core.Classes
{
    /// <summary>Details view model whose entity may itself be a list (e.g. the files of an order).</summary>
    public abstract class SelfEnableListDetailsViewModelBase<TEntity, TService> : DetailsViewModelBase<TEntity, TService>
    {
        protected SelfEnableListDetailsViewModelBase(TService service, ILoginUser loginUser, IEventAggregator eventAggregator)
            : base(service, loginUser, eventAggregator)
        {
        }
    }
}
