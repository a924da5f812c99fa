/*
 * Checks that AppUserService finds the account admin as a user named Administrator with a positive
 * ID, and returns null for an account it doesn't find.
 */
using BELTATRO.Core.Services;
using BELTATRO.DAL;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    public class LoginUserTests
    {
        private readonly AppUserService _service = new AppUserService(new AppUserDAL());

        [Fact]
        public void TheShellsAccountLoadsAsTheLoginUserAndAnUnknownOneAsNone()
        {
            var user = _service.GetAppUserByAccount("admin");

            Assert.Equal("Administrator", user.Name);
            Assert.True(user.AppUserID > 0);
            Assert.Null(_service.GetAppUserByAccount("nobody"));
        }
    }
}
