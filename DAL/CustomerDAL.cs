/*
 * Reads customers by key or by a name search through the DataAccess helpers.
 */
using System.Data;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class CustomerDAL : DataAccess, ICustomerDAL
    {
        public DataTable GetCustomerByID(int customerID)
        {
            return GetDataTable("SELECT " + SqlParts.Customer + " FROM customer c WHERE c.customer_id = @id", "id", customerID);
        }

        public DataTable GetCustomersBySearchText(string searchText)
        {
            // coalesce lets customers with a null name still match an empty search. Deleted
            // customers are hidden, and the id breaks ties between equal names.
            return GetDataTable("SELECT " + SqlParts.Customer + @" FROM customer c
                WHERE NOT c.deleted_flag AND coalesce(c.customer_name, '') ILIKE '%' || coalesce(@searchText::text, '') || '%'
                ORDER BY c.customer_name, c.customer_id", "searchText", searchText);
        }
    }
}
