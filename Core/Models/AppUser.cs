/*
 * Application user record. Its AppUserID and Name auto-properties satisfy ILoginUser, so it can be
 * passed wherever a login user is taken.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;

namespace BELTATRO.Core.Models
{
    public class AppUser : ModelBase, ILoginUser
    {
        public int AppUserID { get; set; }
        public string UserAccount { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string EmployeeNumber { get; set; }
        public OrganizationalUnit OrganizationalUnit { get; set; }
        public bool DeletedFlag { get; set; }
    }
}
