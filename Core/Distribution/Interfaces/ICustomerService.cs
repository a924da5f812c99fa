using System.Collections.ObjectModel;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface ICustomerService
    {
        Customer GetCustomerByID(int customerID);

        /// <summary>Customers whose name contains the text; CustomerLookupDialog lists them.</summary>
        ObservableCollection<Customer> GetCustomersBySearchText(string searchText);
    }
}
