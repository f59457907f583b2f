using System;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Client.Tests.DsServers
{
    /// <summary>
    /// dalteVia.clsMyConnection (the connection 010, 012, 018 and dsServers use).
    /// </summary>
    public class ConnectionTests
    {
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

        /// <summary>
        /// A query result with a binary column becomes a recordset whose field holds the bytes.
        /// </summary>
        [Fact]
        public void ConvertToRecordset_BinaryColumn_KeepsTheBytes()
        {
            var table = new DataTable();
            table.Columns.Add("Thumbnail", typeof(byte[]));
            table.Rows.Add(new object[] { new byte[] { 1, 2, 255 } });

            ADODB.Recordset records = dalteVia.clsMyConnection.ConvertToRecordset(table);

            Assert.Equal(new byte[] { 1, 2, 255 }, records.Fields["Thumbnail"].Value);
        }
    }
}
