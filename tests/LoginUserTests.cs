using BELTATRO.Core.Codes;
using BELTATRO.Core.Services;
using BELTATRO.DAL;
using Xunit;

namespace BELTATRO.Module.Production.Tests
{
    public class LoginUserTests
    {
        private readonly AppUserService _service = new AppUserService(new AppUserDAL(), new OrganizationalUnits(TestDatabase.CodeService));

        [Fact]
        public void TheShellsAccountLoadsAsTheLoginUser()
        {
            var user = _service.GetAppUserByAccount("admin");

            Assert.Equal("Administrator", user.Name);
            Assert.True(user.AppUserID > 0);
        }

        [Fact]
        public void AnUnknownAccountLoadsNoUser()
        {
            Assert.Null(_service.GetAppUserByAccount("nobody"));
        }
    }
}
