using System;
using System.Data.SqlClient;
using Xunit;

namespace Client.Tests.DsServers
{
    /// <summary>
    /// dalteVia.clsMyConnection (the connection 010, 012, 018 and dsServers use): the connection
    /// string it opens with, with the SQL login or the Windows account, with or without the SQL
    /// instance name.
    /// </summary>
    public class ConnectionStringTests
    {
        [Theory]
        [InlineData("DS_MSSQLSERVER", false, @"10.1.2.3\DS_MSSQLSERVER")]
        [InlineData("", false, "10.1.2.3")]
        [InlineData(null, true, "10.1.2.3")]
        [InlineData("DS_MSSQLSERVER", true, @"10.1.2.3\DS_MSSQLSERVER")]
        public void ConnectionString_NamesInstanceAndLogin(string instance, bool trusted, string dataSource)
        {
            string text = dalteVia.clsMyConnection.BuildConnectionString("10.1.2.3", instance, "DigitalSENTRY", "operator", "secret", trusted);

            var built = new SqlConnectionStringBuilder(text);
            Assert.Equal(dataSource, built.DataSource);
            Assert.Equal("DigitalSENTRY", built.InitialCatalog);
            Assert.Equal(5, built.ConnectTimeout);
            Assert.Equal(trusted, built.IntegratedSecurity);
            // The Windows account sends no SQL login.
            Assert.Equal(trusted ? "" : "operator", built.UserID);
            Assert.Equal(trusted ? "" : "secret", built.Password);
        }

        /// <summary>
        /// GetDataSet(cmd, true), as 012 and 018 call it, gives null for a failed query; with
        /// false the failure reaches the caller. (A command with no connection string fails
        /// without reaching any server.)
        /// </summary>
        [Fact]
        public void GetDataSet_TrapsErrorsOnlyWhenAsked()
        {
            using (var conn = new dalteVia.clsMyConnection(true))
            using (var cmd = new SqlCommand("SELECT 1", new SqlConnection()))
            {
                Assert.Null(conn.GetDataSet(cmd, true));
                Assert.Throws<InvalidOperationException>(() => conn.GetDataSet(cmd, false));
            }
        }
    }
}
