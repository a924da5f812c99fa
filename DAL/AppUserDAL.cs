/*
 * Reads the non-deleted application users, sorted by name, through the shared DataAccess helpers.
 */
using System.Data;
using BELTATRO.Core.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class AppUserDAL : DataAccess, IAppUserDAL
    {
        public DataTable GetAppUsers(string userAccount)
        {
            // A null account lists every such user; a given one narrows the result to that
            // account.
            return GetDataTable(
                "SELECT " + SqlParts.AppUser + @" FROM app_user u
                  WHERE NOT u.deleted_flag AND (@user_account::varchar IS NULL OR u.user_account = @user_account)
                  ORDER BY u.name",
                "user_account", userAccount);
        }
    }
}
