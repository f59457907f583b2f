using System;
using System.Data;
using System.Data.SqlClient;

namespace Dranetia.DSReports.Data
{
    /// <summary>
    /// The activity rows of the database function f_ActivityByDates (columns Occured, UserName,
    /// Object, TCPIPAddress, Description, ActivityType, Hostname), read through two adapters that
    /// take the function's six parameters. No second version of the function is found in the
    /// tree: ActivityAdapterV2 reads the same function naming those seven columns.
    /// </summary>
    internal class ActivityByDate
    {
        private const string ARGUMENTS = "(@BeginTime, @EndTime, @QueryType, @QueryData, @QueryData2, @QueryFilter)";

        public ActivityAdapter ActivityAdapter { get; private set; }

        public ActivityAdapter ActivityAdapterV2 { get; private set; }

        public ActivityByDate()
        {
            ActivityAdapter = new ActivityAdapter("SELECT * FROM dbo.f_ActivityByDates" + ARGUMENTS);
            ActivityAdapterV2 = new ActivityAdapter("SELECT Occured, UserName, Object, TCPIPAddress, Description, ActivityType, Hostname FROM dbo.f_ActivityByDates" + ARGUMENTS);
        }
    }

    /// <summary>
    /// Runs its query on Connection, which the caller sets and opens.
    /// </summary>
    internal class ActivityAdapter
    {
        private readonly string _commandText;

        public SqlConnection Connection { get; set; }

        public ActivityAdapter(string commandText)
        {
            _commandText = commandText;
        }

        public DataTable GetData(DateTime beginTime, DateTime endTime, int queryType, string queryData, string queryData2, int queryFilter)
        {
            DataTable table = new DataTable("f_ActivityByDates");

            using (SqlCommand command = new SqlCommand(_commandText, Connection))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                command.Parameters.Add("@BeginTime", SqlDbType.DateTime).Value = beginTime;
                command.Parameters.Add("@EndTime", SqlDbType.DateTime).Value = endTime;
                command.Parameters.Add("@QueryType", SqlDbType.Int).Value = queryType;
                command.Parameters.Add("@QueryData", SqlDbType.NVarChar).Value = (object)queryData ?? DBNull.Value;
                command.Parameters.Add("@QueryData2", SqlDbType.NVarChar).Value = (object)queryData2 ?? DBNull.Value;
                command.Parameters.Add("@QueryFilter", SqlDbType.Int).Value = queryFilter;

                adapter.Fill(table);
            }

            return table;
        }
    }
}
