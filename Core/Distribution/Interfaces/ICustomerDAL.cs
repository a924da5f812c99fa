using System.Data;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface ICustomerDAL
    {
        DataTable GetCustomerByID(int customerID);
        /// <summary>The customers (not deleted) whose name contains searchText.</summary>
        DataTable GetCustomersBySearchText(string searchText);
    }
}
