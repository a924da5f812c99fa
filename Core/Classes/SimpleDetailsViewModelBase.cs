/*
 * Adds no members: the constructor only passes the service, login user and event aggregator on to
 * the details base.
 */
using BELTATRO.Core.Interfaces;
using Prism.Events;

namespace BELTATRO.Core.Classes
{
    /// <summary>Details view model that defines its own commands.</summary>
    public abstract class SimpleDetailsViewModelBase<TEntity, TService> : DetailsViewModelBase<TEntity, TService>
    {
        protected SimpleDetailsViewModelBase(TService service, ILoginUser loginUser, IEventAggregator eventAggregator)
            : base(service, loginUser, eventAggregator)
        {
        }
    }
}
