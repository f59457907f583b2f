using System.Reflection;
using DalteViaServices;
using Xunit;

namespace Client.Tests.DataServices
{
    /// <summary>
    /// The factory keeps one service per type, host and login. No SQL Server runs here, so the
    /// services are pointed at loopback (each start waits out SqlClient's connect timeout) and their
    /// login outcome is set by the test double.
    /// </summary>
    public class DataServiceFactoryTests
    {
        private class LoggedInService : DataService
        {
            public LoggedInService(string host, string user, string password, bool winAuth) : base(host, user, password, winAuth)
            {
                // Stands in for the database-version query that a recorder would answer.
                typeof(DataService).GetField("_authenticated", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, true);
            }
        }

        [Fact]
        public void GetOrCreate_ReturnsOneServicePerHost()
        {
            using (var factory = new DataServiceFactory())
            {
                var first = factory.GetOrCreateDataService<LoggedInService>("127.0.0.1", "user", "pw");
                var again = factory.GetOrCreateDataService<LoggedInService>("127.0.0.1", "user", "pw");
                var otherHost = factory.GetOrCreateDataService<LoggedInService>("localhost", "user", "pw");

                Assert.NotNull(first);
                Assert.Same(first, again);
                Assert.NotSame(first, otherHost);
                Assert.Equal("127.0.0.1", first.ServerAddress);
            }
        }
    }
}
