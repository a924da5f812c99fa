using System.Collections.ObjectModel;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Interfaces
{
    public interface IAppUserService
    {
        ObservableCollection<AppUser> GetAppUsers();
    }
}
