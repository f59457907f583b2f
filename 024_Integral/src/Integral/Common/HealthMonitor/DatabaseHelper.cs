/*
 * Reads camera, video, version and error-message data from the DigitalSentry SQL Server database
 * for the health monitor. Every public method shares one static SqlConnection, whose connection
 * string is built once from the Server value of the DigitalSentry ODBC DSN in the registry. Each
 * method locks that connection, opens it if needed and leaves it open afterwards. Methods scoped
 * to this machine first resolve its computer ID by matching local IP addresses against
 * sp_GetComputers, and cache the result in ComputerId. Each method catches its own exceptions,
 * logs a warning through HealthMonitorLogger and returns its default or whatever it had collected
 * so far.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Net;
using Microsoft.Win32;

using Integral.ErrorHandler;

namespace Integral.Common.HealthMonitor
{
    /// <summary>
    /// The IO to the DigitalSENTRY database is controlled through this class.
    /// </summary>
    public static class DatabaseHelper
    {
        #region Public Data

        #endregion
        #region Private Data

        /// <summary>
        /// Looks up the Server value under the DigitalSentry DSN key in LocalMachine first and
        /// tries CurrentUser only when that gave nothing, then falls back to localhost. Registry
        /// errors are logged and treated like a missing value, so a missing or unreadable DSN only
        /// changes the server chosen. The result uses Windows integrated security against the
        /// DigitalSentry catalog and holds no credentials.
        /// </summary>
        private static string BuildConnectionString()
        {
            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder();
            string server = null;

            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\ODBC\\ODBC.INI\\DigitalSentry");
                if (key != null)
                {
                    object value = key.GetValue("Server", null);
                    if (value != null)
                        server = value.ToString();
                    key.Close();
                }
            }
            catch (Exception e)
            {
                HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                    "Error retrieving ODBC DSN in LocalMachine: " + e.Message);
            }

            if (string.IsNullOrEmpty(server))
            {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\ODBC\\ODBC.INI\\DigitalSentry");
                if (key != null)
                {
                    object value = key.GetValue("Server", null);
                    if (value != null)
                        server = value.ToString();
                    key.Close();
                }
            }
            catch (Exception e)
            {
                HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                    "Error retrieving ODBC DSN in CurrentUser: " + e.Message);
            }
            }

            // Example: if neither hive has the key, the connection targets the SQL Server on the
            // local machine.
            if (string.IsNullOrEmpty(server)) server = "localhost";

            b.DataSource = server;
            b.IntegratedSecurity = true;
            b.InitialCatalog = "DigitalSentry";
            b.PersistSecurityInfo = false;
            return b.ConnectionString;
        }

        /// <summary>
        /// Created once when the class is first used; constructing it does not connect. The first
        /// method that needs it opens it, and after that every method here shares it under lock
        /// (db).
        /// </summary>
        private static SqlConnection db = new SqlConnection(BuildConnectionString());
        /// <summary>
        /// -1 means not yet resolved. GetComputerId also returns -1 when nothing matched or the
        /// query failed, so callers retry the lookup on every call until a match is found.
        /// </summary>
        private static int ComputerId = -1;

        #endregion
        #region Private Methods

        /// <summary>
        /// Scans every row of sp_GetComputers and compares the column at index 3, trimmed, with the
        /// string form of each address the local host name resolves to. The first match's index 0
        /// column is the ID, and both loops stop there. Returns -1 if no address matches or on any
        /// error, which is logged.
        /// </summary>
        private static int GetComputerId()
        {
            int id = -1;
          
            // The lock keeps commands from overlapping on the one shared connection, which can
            // have only one open data reader at a time. It also covers the state check and Open.
            lock (db)
            {
                try
                {
                    // Opened only if not already open; nothing here closes it, so it stays open
                    // between calls.
                    if (db.State != ConnectionState.Open)
                        db.Open();

                    using (SqlCommand cmd = new SqlCommand("sp_GetComputers", db))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            // Resolved once per call, before any row is read, so a DNS failure
                            // lands in the catch and yields -1.
                            IPHostEntry localhost = Dns.GetHostEntry(Dns.GetHostName());
                            while (reader.Read())
                            {
                                foreach (IPAddress ip in localhost.AddressList)
                                {
                                    // Trim allows for stored values padded with trailing spaces.
                                    if (reader.GetString(3).Trim() == ip.ToString())
                                    {
                                        id = reader.GetInt32(0);
                                        break;
                                    }
                                }
                                if (id != -1)
                                    break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                        "Error retrieving computer ID: " + e.Message);
                }
            }
            
            return id;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Returns one flag per row of sp_GetCameraActive for this computer, taken from the column
        /// at index 1, in the order the procedure returns them. On error the list holds the rows
        /// read before the failure, possibly none.
        /// </summary>
        public static List<bool> GetCameraActive()
        {
            List<bool> cameraActive = new List<bool>();
            // Resolved outside the lock. If resolution fails, the procedure is still called with
            // -1.
            if (ComputerId == -1)
                ComputerId = GetComputerId();

            lock (db)
            {
                try
                {
                    if (db.State != ConnectionState.Open)
                        db.Open();

                    using (SqlCommand cmd = new SqlCommand("sp_GetCameraActive", db))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@ComputerID", ComputerId);
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                bool active = reader.GetBoolean(1);
                                cameraActive.Add(active);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                        "Error retrieving camera active status: " + e.Message);
                }
            }

            return cameraActive;
        }

        /// <summary>
        /// Lists this computer's IP cameras. sp_GetIPCameras takes no computer parameter, so rows
        /// are filtered here by comparing the column at index 8 with ComputerId. On error the rows
        /// added so far are returned.
        /// </summary>
        public static List<IPCameraInfo> GetIPCameras()
        {
            List<IPCameraInfo> ipCameras = new List<IPCameraInfo>();

            if (ComputerId == -1)
                ComputerId = GetComputerId();

            lock (db)
            {
                try
                {
                    if (db.State != ConnectionState.Open)
                        db.Open();

                    using (SqlCommand cmd = new SqlCommand("sp_GetIPCameras", db))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (reader.GetInt32(8) == ComputerId)
                                {
                                    // Folds two columns into one camera number, 32 per group:
                                    // index 7 counts groups from 1 and index 6 is the position
                                    // within the group. Example: values 2 and 5 give (2 - 1) * 32
                                    // + 5 = 37. Index 6 is read as a 16-bit value and the others
                                    // as 32-bit, so a column of another type makes the getter
                                    // throw and ends the read.
                                    int camera = ((reader.GetInt32(7) - 1) * 32) + reader.GetInt16(6);
                                    // The address column is trimmed, and any nonzero value at
                                    // index 21 marks the camera active.
                                    ipCameras.Add(new IPCameraInfo(camera, reader.GetString(2).Trim(), reader.GetInt32(21) != 0));
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                        "Error retrieving IP camera info: " + e.Message);
                }
            }

            return ipCameras;
        }

        /// <summary>
        /// Returns the index 0 column of the first row of sp_GetOldestVideoDateTimeByVAU for this
        /// computer. It returns the current local time instead when there is no row, the value is
        /// NULL or the query fails.
        /// </summary>
        public static DateTime GetOldestVideoDateTime()
        {
            DateTime date = DateTime.Now;
            if (ComputerId == -1)
                ComputerId = GetComputerId();

            lock (db)
            {
                try
                {
                    if (db.State != ConnectionState.Open)
                        db.Open();

                    using (SqlCommand cmd = new SqlCommand("sp_GetOldestVideoDateTimeByVAU", db))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@ComputerID", ComputerId);
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                date = reader.GetDateTime(0);
                            }
                        }
                    }
                }
                catch (System.Data.SqlTypes.SqlNullValueException) // This is not an error.
                {
                    // GetDateTime throws SqlNullValueException on a NULL value. Here date still
                    // holds DateTime.Now and nothing is logged.
                    return date;
                }
                catch (Exception e)
                {
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                        "Error retrieving oldest video date and time: " + e.Message);
                }
            }

            return date;
        }

        /// <summary>
        /// Returns the index 1 column of the first row of sp_DatabaseVersion, or an empty string
        /// when there is no row or on error. Unlike the camera and video methods, it needs no
        /// computer ID.
        /// </summary>
        public static string GetSoftwareVersion()
        {
            string version = string.Empty;

            lock (db)
            {
                try
                {
                    if (db.State != ConnectionState.Open)
                        db.Open();

                    using (SqlCommand cmd = new SqlCommand("sp_DatabaseVersion", db))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                version = reader.GetString(1);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                        "Error retrieving software version: " + e.Message);
                }
            }

            return version;
        }

        /// <summary>
        /// Returns the messages for the given error code that were logged from this host. The
        /// procedure is called with fixed arguments, starting at ID 0 and asking for 50 rows, and
        /// only the rows it returns are filtered here, so matches beyond them are never seen.
        /// </summary>
        public static List<ErrorMessage> GetUnacknowledgedErrorMessages(int ErrorCode)
        {
            List<ErrorMessage> messages = new List<ErrorMessage>();

            lock (db)
            {
                try
                {
                    if (db.State != ConnectionState.Open)
                        db.Open();

                    using (SqlCommand cmd = new SqlCommand("sp_GetUnAckErrorMessages", db))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@Critical", 2);
                        cmd.Parameters.AddWithValue("@Warning", 1);
                        cmd.Parameters.AddWithValue("@Info", 0);
                        cmd.Parameters.AddWithValue("@StartID", 0);
                        cmd.Parameters.AddWithValue("@NumToGet", 50);
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Keeps a row when its index 7 column equals ErrorCode and its
                                // index 4 column equals the local host name, ignoring case. The
                                // host name is looked up again for every row.
                                if (reader.GetInt32(7) == ErrorCode &&
                                    String.Compare(reader.GetString(4), Dns.GetHostName(), true) == 0)
                                {
                                    // Index 2 supplies the message text and index 1 its time.
                                    messages.Add(new ErrorMessage(
                                        reader.GetString(2),
                                        reader.GetDateTime(1)));
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DatabaseException,
                        "Error retrieving DigitalSENTRY error messages: " + e.Message);
                }
            }

            return messages;
        }

        #endregion
    }

    /// <summary>
    /// Value holder filled by GetIPCameras: the derived camera number, the trimmed address and the
    /// active flag.
    /// </summary>
    public class IPCameraInfo
    {
        #region Public Data

        public int CameraNumber;
        public string IPAddress;
        public bool Active;

        #endregion

        #region Constructor

        public IPCameraInfo(int cameraNumber, string ipAddress, bool active)
        {
            CameraNumber = cameraNumber;
            IPAddress = ipAddress;
            Active = active;
        }

        #endregion
    }

    /// <summary>
    /// Text and time of one message row returned by GetUnacknowledgedErrorMessages.
    /// </summary>
    public class ErrorMessage
    {
        #region Public Data

        public string Text;
        public DateTime Time;

        #endregion
        #region Constructor

        public ErrorMessage(string text, DateTime time)
        {
            Text = text;
            Time = time;
        }

        #endregion
    }
}
