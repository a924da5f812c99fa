using System.Data;
using BELTATRO.Core.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class AppUserDAL : DataAccess, IAppUserDAL
    {
        public DataTable GetAppUsers(string userAccount)
        {
            return GetDataTable(
                @"SELECT app_user_id, user_account, name, email, employee_number, organizational_unit_id
                  FROM app_user
                  WHERE NOT deleted_flag AND (@user_account::varchar IS NULL OR user_account = @user_account)
                  ORDER BY name",
                "user_account", userAccount);
        }
    }
}
