using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Distribution.Interfaces
{
    public interface ICustomerService
    {
        Customer GetCustomerByID(int customerID);
    }
}
