/*
 * Adds one bindable Entity to the dialog base; setting it raises a change notice only when the new
 * value differs from the current one.
 */
namespace BELTATRO.Core.Classes
{
    /// <summary>Dialog showing one entity.</summary>
    public abstract class DetailDialogViewModelBase<TEntity, TService> : DialogViewModelBase<TService>
    {
        private TEntity _entity;

        protected DetailDialogViewModelBase(TService service)
            : base(service)
        {
        }

        public TEntity Entity
        {
            get { return _entity; }
            set { SetProperty(ref _entity, value); }
        }
    }
}
