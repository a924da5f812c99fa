using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Prism.Mvvm;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Base of every model: list state (Action), selection, change tracking and validation.
    /// Once IsInitialized is set, a change of any other property turns an unchanged entity into Update.
    /// </summary>
    public class ModelBase : BindableBase, INotifyDataErrorInfo
    {
        private ListAction _action;
        private bool _isSelected;
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public ModelBase()
        {
            PropertyChanged += (s, e) =>
            {
                if (IsInitialized && _action == ListAction.None && e.PropertyName != nameof(Action) && e.PropertyName != nameof(IsSelected))
                {
                    Action = ListAction.Update;
                }
            };
        }

        public ListAction Action
        {
            get { return _action; }
            set { SetProperty(ref _action, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsInitialized { get; set; }

        public void setEventHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
            PropertyChanged += handler;
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            get { return _errors.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            List<string> list;
            return propertyName != null && _errors.TryGetValue(propertyName, out list) ? list : Enumerable.Empty<string>();
        }

        /// <summary>Checks the validation attributes of all properties; returns true when there are errors.</summary>
        public bool ValidateProperties()
        {
            List<string> names = _errors.Keys.ToList();
            _errors.Clear();
            foreach (PropertyInfo p in GetType().GetProperties())
            {
                foreach (ValidationAttribute a in p.GetCustomAttributes<ValidationAttribute>())
                {
                    // DisplayName is given so that the context does not describe every property of the type.
                    ValidationResult r = a.GetValidationResult(p.GetValue(this), new ValidationContext(this) { MemberName = p.Name, DisplayName = p.Name });
                    if (r == null) continue;
                    if (!_errors.ContainsKey(p.Name)) _errors[p.Name] = new List<string>();
                    _errors[p.Name].Add(r.ErrorMessage);
                }
            }
            foreach (string name in names.Union(_errors.Keys))
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(name));
            }
            return HasErrors;
        }
    }
}
