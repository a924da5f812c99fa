/*
 * Maps ICustomerDAL rows to Customer models through ToCustomer, which SalesOrderService also uses
 * for the customer table of a sales order.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Services
{
    public class CustomerService : ICustomerService
    {
        private readonly ICustomerDAL _customerDAL;

        public CustomerService(ICustomerDAL customerDAL)
        {
            _customerDAL = customerDAL;
        }

        /// <summary>
        /// A null customer_description yields null, while a null customer_id throws from
        /// Field&lt;int&gt;.
        /// </summary>
        internal static Customer ToCustomer(DataRow dr)
        {
            return new Customer
            {
                CustomerID = dr.Field<int>("customer_id"),
                CustomerName = dr.Field<string>("customer_name"),
                CustomerDescription = dr.Field<string>("customer_description")
            };
        }

        /// <summary>Null when there is no such customer.</summary>
        public Customer GetCustomerByID(int customerID)
        {
            return _customerDAL.GetCustomerByID(customerID).Rows.Cast<DataRow>().Select(ToCustomer).FirstOrDefault();
        }

        /// <summary>
        /// Every returned row becomes a Customer. An empty result gives an empty collection, never
        /// null.
        /// </summary>
        public ObservableCollection<Customer> GetCustomersBySearchText(string searchText)
        {
            return new ObservableCollection<Customer>(_customerDAL.GetCustomersBySearchText(searchText).Rows.Cast<DataRow>().Select(ToCustomer));
        }
    }
}
