using System.ComponentModel;
using Prism.Mvvm;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Common root of the list and details bases: IsChanged is set by any property change of the
    /// view model, or of an entity that got _propertyChangedEventHandler through setEventHandler,
    /// except the state flags below and the selections (Selected...), which are not edits.
    /// </summary>
    public abstract class ViewModelBase : BindableBase
    {
        private const string NotEdits = ",IsChanged,IsReadOnly,IsEnabled,IsEditable,IsNew,Nothing,Action,IsSelected,HasErrors,";

        protected PropertyChangedEventHandler _propertyChangedEventHandler;
        private bool _isChanged;

        protected ViewModelBase()
        {
            _propertyChangedEventHandler = (s, e) =>
            {
                if (e.PropertyName != null && !e.PropertyName.StartsWith("Selected") && !NotEdits.Contains("," + e.PropertyName + ","))
                    IsChanged = true;
            };
            PropertyChanged += _propertyChangedEventHandler;
        }

        public bool IsChanged
        {
            get { return _isChanged; }
            set { SetProperty(ref _isChanged, value); }
        }
    }
}
