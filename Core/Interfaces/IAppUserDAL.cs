using System.Data;

namespace BELTATRO.Core.Interfaces
{
    public interface IAppUserDAL
    {
        /// <summary>Users not deleted, all of them when userAccount is null.</summary>
        DataTable GetAppUsers(string userAccount);
    }
}
