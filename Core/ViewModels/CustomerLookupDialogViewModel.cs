/*
 * Drives a customer search dialog. On open it takes the position and the starting text from the
 * dialog parameters and searches at once. Each later search replaces EntityList and its count
 * label, and a chosen row closes the dialog with OK.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using Prism.Services.Dialogs;

namespace BELTATRO.Core.ViewModels
{
    /// <summary>
    /// Customer search. Reads "X", "Y" and "SearchText"; a chosen row returns "SelectedCustomer" with OK.
    /// </summary>
    public class CustomerLookupDialogViewModel : LookupDialogViewModelBase<Customer, ICustomerService>
    {
        public CustomerLookupDialogViewModel(ICustomerService customerService)
            : base(customerService)
        {
            Title = "Customers";
        }

        /// <summary>
        /// X and Y are only stored from the parameters; this class does nothing else with them.
        /// </summary>
        public double X { get; private set; }

        public double Y { get; private set; }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            X = parameters.GetValue<double>("X");
            Y = parameters.GetValue<double>("Y");
            // A missing SearchText becomes an empty string, so the first search passes empty text
            // rather than null.
            SearchText = parameters.GetValue<string>("SearchText") ?? "";
            GetEntitiesBySearchText();
        }

        /// <summary>Runs on the view's search box when its text changes.</summary>
        protected override void GetEntitiesBySearchText()
        {
            EntityList = _service.GetCustomersBySearchText(_searchText);
            // For example, three matching customers give the label (3).
            NumberOfRows = "(" + _entityList.Count + ")";
        }

        protected override void OnSelectionChanged(object parameter)
        {
            // A null selection leaves the dialog open.
            if (parameter == null)
                return;
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("SelectedCustomer", parameter);
            RaiseRequestClose(new DialogResult(ButtonResult.OK, parameters));
        }
    }
}
