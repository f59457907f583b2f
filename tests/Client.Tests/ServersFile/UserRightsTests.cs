/*
 * Exercises the user rights collection directly. Systems are added by id with a login and an
 * address, and DefineSecurity reports its outcome as a string.
 */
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

            // No roles have been read for system 1, so the call gets that fixed refusal text.
            string result = rights.DefineSecurity(1, "operator", "Live Video");

            Assert.Equal("Insufficient Rights", result);
        }

        [Fact]
        public void DefineSecurity_ForASystemNeverAdded_ReturnsAnError()
        {
            var rights = new dalteVia.dsUserRights();
            rights.Add(1, "admin", "pw", "127.0.0.1");

            // Only system 1 was added. Asking about 2 gives some non-empty message, whose wording
            // is not checked.
            string result = rights.DefineSecurity(2, "operator", "Live Video");

            Assert.NotEqual("", result);
        }

        [Fact]
        public void Remove_ThenAddTheSameSystemAgain_KeepsTheOtherSystem()
        {
            var rights = new dalteVia.dsUserRights();
            rights.Add(2, "admin", "pw", "127.0.0.2");
            rights.Add(1, "admin", "pw", "127.0.0.1");
            // Remove takes the id as a boxed object passed by reference.
            object systemId = 1;

            rights.Remove(ref systemId);
            rights.Add(1, "admin", "pw", "127.0.0.1");

            // The re-added 1 and the untouched 2 make two, and looking up 2 still gives the
            // address it was added with.
            Assert.Equal(2, rights.Count);
            Assert.Equal("127.0.0.2", rights[2].ServerIP);
        }
    }
}
