using System.Data.SqlClient;
using System.Reflection;
using Xunit;

namespace Client.Tests.DsServers
{
    /// <summary>
    /// dalteVia.clsMyConnection (the connection 010, 012, 018 and dsServers use): the connection
    /// string ConnectionInfoValid gives it, with the SQL login or the Windows account, with or
    /// without the SQL instance name.
    /// </summary>
    public class ConnectionStringTests
    {
        [Theory]
        [InlineData("10.99.0.1", "DS_MSSQLSERVER", false, @"10.99.0.1\DS_MSSQLSERVER")]
        [InlineData("10.99.0.2", "", false, "10.99.0.2")]
        [InlineData("10.99.0.3", "", true, "10.99.0.3")]
        [InlineData("10.99.0.4", "DS_MSSQLSERVER", true, @"10.99.0.4\DS_MSSQLSERVER")]
        public void ConnectionInfoValid_NamesInstanceAndLogin(string server, string instance, bool trusted, string dataSource)
        {
            using (var conn = new dalteVia.clsMyConnection(trusted) { ServerIP = server, UserName = "operator", Password = "secret" })
            {
                conn.InstanceName = instance;

                Assert.True(conn.ConnectionInfoValid());

                // No server is contacted: the string is only read back.
                var connection = (SqlConnection)typeof(dalteVia.clsMyConnection)
                    .GetField("mcnConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(conn);
                var built = new SqlConnectionStringBuilder(connection.ConnectionString);
                Assert.Equal(dataSource, built.DataSource);
                Assert.Equal("DigitalSENTRY", built.InitialCatalog);
                Assert.Equal(5, built.ConnectTimeout);
                Assert.Equal(trusted, built.IntegratedSecurity);
            }
        }
    }
}
