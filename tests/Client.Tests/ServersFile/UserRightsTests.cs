using Xunit;

namespace Client.Tests.ServersFile
{
    /// <summary>
    /// 007 dalteVia: user rights. Only a login that GetMyRoles (ReadSecurity) found to be an
    /// administrator may change roles; nothing here reaches a server.
    /// </summary>
    public class UserRightsTests
    {
        [Fact]
        public void DefineSecurity_BeforeTheRightsAreRead_IsRefused()
        {
            var rights = new dalteVia.dsUserRights();
            rights.Add(1, "admin", "pw", "127.0.0.1");

            string result = rights.DefineSecurity(1, "operator", "Live Video");

            Assert.Equal("Insufficient Rights", result);
        }
    }
}
