/*
 * Turns IAppUserDAL rows into AppUser models. Both public methods run one private iterator:
 * GetAppUsers() passes null and copies every row it gets into a collection, while
 * GetAppUserByAccount passes the account and keeps the first row.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Services
{
    /// <summary>Builds AppUser models from the IAppUserDAL rows.</summary>
    public class AppUserService : IAppUserService
    {
        private readonly IAppUserDAL _appUserDAL;

        public AppUserService(IAppUserDAL appUserDAL)
        {
            _appUserDAL = appUserDAL;
        }

        public ObservableCollection<AppUser> GetAppUsers()
        {
            return new ObservableCollection<AppUser>(GetAppUsers(null));
        }

        public AppUser GetAppUserByAccount(string userAccount)
        {
            // Returns null when the DAL gives no row. With several rows only the first is built,
            // because the lazy iterator stops there.
            return GetAppUsers(userAccount).FirstOrDefault();
        }

        /// <summary>
        /// This iterator is lazy: the DAL call runs when enumeration starts, not when the method is
        /// called. A null column read into the int app_user_id would throw from Field&lt;int&gt;.
        /// </summary>
        private System.Collections.Generic.IEnumerable<AppUser> GetAppUsers(string userAccount)
        {
            foreach (DataRow dr in _appUserDAL.GetAppUsers(userAccount).Rows)
            {
                yield return new AppUser
                {
                    AppUserID = dr.Field<int>("app_user_id"),
                    UserAccount = dr.Field<string>("user_account"),
                    Name = dr.Field<string>("name"),
                    EmployeeNumber = dr.Field<string>("employee_number")
                };
            }
        }
    }
}
