/*
 * Adds Edit, Save and Cancel commands to the details base. Edit is implemented here, and every
 * subclass must supply Save and Cancel. The constructor builds the commands, so they exist before
 * any binding reads them.
 */
using BELTATRO.Core.Interfaces;
using Prism.Commands;
using Prism.Events;

namespace BELTATRO.Core.Classes
{
    /// <summary>Details view with its own Edit, Save and Cancel buttons.</summary>
    public abstract class SelfEnableDetailsViewModelBase<TEntity, TService> : DetailsViewModelBase<TEntity, TService>
    {
        protected SelfEnableDetailsViewModelBase(TService service, ILoginUser loginUser, IEventAggregator eventAggregator)
            : base(service, loginUser, eventAggregator)
        {
            EditCommand = new DelegateCommand(OnEdit);
            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        public DelegateCommand EditCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>Unlocks the loaded entity; nothing is reloaded.</summary>
        protected virtual void OnEdit()
        {
            IsReadOnly = false;
            // Clears any earlier change flag, so only edits made after unlocking mark the form
            // changed; the IsReadOnly and IsEnabled changes above are not counted as edits.
            IsChanged = false;
        }

        protected abstract void OnSave();

        protected abstract void OnCancel();
    }
}
