using Prism.Commands;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Paged, searchable lookup dialog. The view's pager calls the subclass's GetRecordsBy, which
    /// stores the page and size and runs GetEntitiesBySearchText; a search text change reaches the
    /// pager through the view (PaggingControl.FilteredRoutedEvent).
    /// </summary>
    public abstract class LookupDialogViewModelBase<TEntity, TService> : DataGridDialogViewModelBase<TEntity, TService>
    {
        protected string _searchText = "";
        // 1-based page number and page size, then the counts the service returns.
        protected uint _pageNumber;
        protected uint _pageRowCount;
        protected uint _numberOfTotalRows;
        protected uint _numberOfFilteredRows;

        protected LookupDialogViewModelBase(TService service)
            : base(service)
        {
            SelectionChangedCommand = new DelegateCommand<object>(OnSelectionChanged);
        }

        public DelegateCommand<object> SelectionChangedCommand { get; private set; }

        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        /// <summary>Paging follows the filtered count.</summary>
        public uint GetTotalCount()
        {
            return _numberOfFilteredRows;
        }

        protected virtual void GetEntitiesBySearchText()
        {
        }

        /// <summary>A row was picked; a multi-select lookup keeps this no-op.</summary>
        protected virtual void OnSelectionChanged(object parameter)
        {
        }
    }
}
