using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using dalteVia;
using Integral.Common.Persistence;
using ObraNia.Sources;

namespace Syraro
{
    /// <summary>
    /// Reads and writes a DS system's own database through the system's login: the account checks
    /// made on connecting (enabled, login attempts, password expiry, password change, with the
    /// database's account procedures) and the alarms still unacknowledged there.
    /// </summary>
    public static class DatabaseHelper
    {
        public static DataTable GetDataTable(string sql, SqlConnection connection)
        {
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                return GetDataTable(command);
            }
        }

        public static DataTable GetDataTable(SqlCommand command)
        {
            DataTable table = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        /// <summary>
        /// False only when the database marks the system's user as disabled; a user the database
        /// keeps no account state for is enabled.
        /// </summary>
        public static bool IsAccountEnabled(IIntegralSystem system)
        {
            object enabled = ExecuteScalar(system, "sp_IsEnabledUserAccount", new SqlParameter("UserName", system.Username));
            return enabled == null || enabled == DBNull.Value || Convert.ToInt32(enabled) != 0;
        }

        /// <summary>
        /// Records a login of the system's user: a successful one resets its failed attempts, a
        /// failed one counts against the database's limit.
        /// </summary>
        public static void UpdateLoginAttempts(IIntegralSystem system, bool loginSuccessful)
        {
            ExecuteScalar(system, "sp_ValidateLogin", new SqlParameter("UserName", system.Username), new SqlParameter("loginSuccessful", loginSuccessful));
        }

        /// <summary>
        /// True when the user's password has expired; a password with no expiry never does.
        /// </summary>
        public static bool CheckIfNeedUpdatePassword(IIntegralSystem system)
        {
            object expiration = ExecuteScalar(system, "sp_GetPasswordExpiration", new SqlParameter("UserName", system.Username));
            return expiration is DateTime && (DateTime)expiration <= DateTime.Now;
        }

        /// <summary>
        /// Changes the system user's login password from the system's password to the new one and,
        /// as the recorder's own account service does on a change, moves its expiry out of reach.
        /// False when the server refuses the change.
        /// </summary>
        public static bool ChangeLoginCredentials(IIntegralSystem system, string newPassword)
        {
            try
            {
                SqlParameter result = new SqlParameter("@result", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
                ExecuteScalar(system, "sp_password", new SqlParameter("old", system.Password), new SqlParameter("new", newPassword),
                    new SqlParameter("loginame", system.Username), result);
                if (Convert.ToInt32(result.Value) != 0)
                    return false;
            }
            catch (SqlException)
            {
                return false;
            }

            ExecuteScalar(system, "sp_UpdatePasswordExpiration", new SqlParameter("UserName", system.Username), new SqlParameter("expiration", DateTime.Now.AddYears(100)));
            return true;
        }

        /// <summary>
        /// The zone alarms of the event archive that no one has cleared.
        /// </summary>
        public static List<UnacknowledgedAlarm> GetUnacknowledgedZoneAlarms(IIntegralSystem system)
        {
            return GetUnacknowledged(system, "SELECT EventId FROM EventArchive2 WHERE EventCleared IS NULL");
        }

        /// <summary>
        /// The error messages of the error log that no one has acknowledged.
        /// </summary>
        public static List<UnacknowledgedAlarm> GetUnacknowledgedDsAlarms(IIntegralSystem system)
        {
            return GetUnacknowledged(system, "SELECT ErrorLogID FROM ErrorLog WHERE AcknowledgeTime IS NULL");
        }

        /// <summary>
        /// The ids the query gives, under the recorder system's address and name, as the alarm page
        /// keys its items.
        /// </summary>
        private static List<UnacknowledgedAlarm> GetUnacknowledged(IIntegralSystem system, string sql)
        {
            IDVRSystem dvr = system.DvrSystem;
            List<UnacknowledgedAlarm> alarms = new List<UnacknowledgedAlarm>();
            using (clsMyConnection connection = Connect(system))
            using (SqlCommand command = connection.CreateSqlCommand())
            {
                command.CommandText = sql;
                foreach (DataRow row in GetDataTable(command).Rows)
                {
                    alarms.Add(new UnacknowledgedAlarm
                    {
                        EventId = Convert.ToInt32(row[0]),
                        SystemIp = dvr != null ? dvr.IPAddress : system.IpAddress,
                        SystemName = dvr != null ? dvr.Name : system.Name
                    });
                }
            }
            return alarms;
        }

        private static object ExecuteScalar(IIntegralSystem system, string procedure, params SqlParameter[] parameters)
        {
            using (clsMyConnection connection = Connect(system))
            using (SqlCommand command = connection.CreateSqlCommand())
            {
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = procedure;
                command.Parameters.AddRange(parameters);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A connection to the system's database, with the recorder's login under Windows
        /// authentication as DSMessages makes it.
        /// </summary>
        private static clsMyConnection Connect(IIntegralSystem system)
        {
            clsMyConnection connection = new clsMyConnection(system.UseWindowsAuth);
            IDVRSystem dvr = system.UseWindowsAuth ? system.DvrSystem : null;
            connection.ServerIP = dvr != null ? dvr.IPAddress : system.IpAddress;
            connection.UserName = dvr != null ? dvr.Username : system.Username;
            connection.Password = dvr != null ? dvr.Password : system.Password;
            return connection;
        }
    }
}
