using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Dialog with a grid of entities, usually a picker. The list is kept between openings;
    /// _filterList holds the caller's "Filters" (the entities already chosen).
    /// </summary>
    public abstract class DataGridDialogViewModelBase<TEntity, TService> : DialogViewModelBase<TService>
    {
        protected ObservableCollection<TEntity> _entityList = new ObservableCollection<TEntity>();
        protected List<TEntity> _filterList;
        private string _numberOfRows;

        protected DataGridDialogViewModelBase(TService service)
            : base(service)
        {
        }

        public ObservableCollection<TEntity> EntityList
        {
            get { return _entityList; }
            set { SetProperty(ref _entityList, value); }
        }

        public string NumberOfRows
        {
            get { return _numberOfRows; }
            set { SetProperty(ref _numberOfRows, value); }
        }
    }
}
