using System.Collections.ObjectModel;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Interfaces
{
    public interface IAppUserService
    {
        ObservableCollection<AppUser> GetAppUsers();

        /// <summary>The user with this account, or null; the Shell loads the login user with it.</summary>
        AppUser GetAppUserByAccount(string userAccount);
    }
}
