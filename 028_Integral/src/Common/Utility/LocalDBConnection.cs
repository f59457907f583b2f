/*
 * Wraps one SqlConnection to the DigitalSentry catalog; the server comes from the caller, then the
 * registry, then localhost. The constructor only builds a connection string, and the SqlConnection
 * is created lazily by Open. GetDataSet and GetDataTable open the connection when needed and close
 * it again only if they opened it. Dispose closes and drops the connection, after which Open
 * builds a new one. RunOnce bundles construct, open, run and dispose for one use with the default
 * server and Windows authentication.
 */
using System;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data;

using Microsoft.Win32;

namespace Integral.Common.Utility
{
    public class LocalDBConnection : IDisposable
    {
        private SqlConnection _db;
        private string _connection;
        private string _userName;
        #region Constructors/Destructors

        public LocalDBConnection() : this(null, null, null)
        {

        }
        public LocalDBConnection(string username, string password) : this(null, username, password)
        {
        }
        public LocalDBConnection(string ipAddress)
        : this(ipAddress, null, null)
        {

        }
        /// <summary>
        /// Only the username is kept in a field; the password lives only inside the built
        /// connection string.
        /// </summary>
        public LocalDBConnection(string ipAddress, string username, string password)
        {
            _userName = username;
            // Generate the connection so we don't store user/pass and have to encrypt it
            _connection = BuildConnectionString(ipAddress, username, password);
        }

         private string BuildConnectionString(string ipaddress, string username, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

            // When an IpAddress is not passed then attempt to find the data source dynamically
            // Priority order:
            // 1.) Use the IP Address if passed first
            // 2.) Check Registry for Software\ODBC\ODBC.INI\DigitalSentry for HKLM -> Server Name
            // 3.) Check Registry for Software\ODBC\ODBC.INI\DigitalSentry for HKCU -> Server Name
            // 4.) Default to "localhost"
            string ip = ipaddress;
            // An empty string counts the same as null here, so passing "" also falls through to
            // the registry lookups.
            if (string.IsNullOrEmpty(ip))
            {
                // Try to find in HKLM
                try
                {
                    // Any exception here is swallowed and leaves ip empty, so the HKCU lookup
                    // below still runs.
                    RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\ODBC\\ODBC.INI\\DigitalSentry");
                    if (key != null)
                    {
                        object value = key.GetValue("Server");
                        if (value != null)
                            ip = value.ToString();
                        key.Close();
                    }
                }
                catch { } // Do not care if another process is holding open registry key
            }
            if (string.IsNullOrEmpty(ip))
            {
                // Try to find in HKCU
                try
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\ODBC\\ODBC.INI\\DigitalSentry");
                    if (key != null)
                    {
                        object value = key.GetValue("Server");
                        if (value != null)
                            ip = value.ToString();
                        key.Close();
                    }
                }
                catch { } // Do not care if another process is holding open registry key
            }
            // Default if not found
            if (string.IsNullOrEmpty(ip))
                ip = "localhost";

            builder.DataSource = ip;
            // A null or empty username selects Windows integrated security and ignores the
            // password; otherwise SQL Server authentication is used with the given user and
            // password.
            if (string.IsNullOrEmpty(username))
                builder.IntegratedSecurity = true;
            else
            {
                builder.IntegratedSecurity = false;
                builder.UserID = username;
                builder.Password = password;
            }
            builder.InitialCatalog = "DigitalSentry";
            // With PersistSecurityInfo false, SqlConnection.ConnectionString omits the password
            // once the connection has been opened.
            builder.PersistSecurityInfo = false;
            return builder.ConnectionString;
        }

        public bool Connected
        {
            get
            {
                // Shares the instance lock with Initialize, TryInitialize and Dispose, so this
                // check never sees _db halfway through Dispose.
                lock (this)
                {
                    if (_db != null)
                        return (_db.State == ConnectionState.Open);
                    return false;
                }
            }
        }
        #endregion
        #region Methods
        private void Initialize()
        {
            lock (this)
            {
                // The null check inside the lock reuses a connection that already exists rather
                // than replacing it.
                if (_db == null)
                    _db = new SqlConnection(_connection);
            }
        }

        private bool TryInitialize()
        {
            lock (this)
            {
                try
                {
                    if (_db == null)
                        _db = new SqlConnection(_connection);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Failed to initialize LocalDBConnection!");
                    // The connection string is rebuilt with the password masked so the trace never
                    // shows it; a blank password is left as is.
                    SqlConnectionStringBuilder safeConnection = new SqlConnectionStringBuilder(_connection);
                    if (!string.IsNullOrEmpty(safeConnection.Password))
                        safeConnection.Password = "*****";
                    Trace.WriteLine("  Connection String: " + safeConnection.ConnectionString);
                    Trace.WriteLine("  Error: " + ex.Message);
                    // Resets _db so a later call starts from scratch, and the method returns false
                    // instead of throwing.
                    if (_db != null)
                    {
                        _db.Dispose();
                        _db = null;
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Null until Open or a query method has created the connection, and null again after
        /// Dispose.
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                return _db;
            }
        }

        public bool Open()
        {
            if (_db == null)
                Initialize();

            if (_db != null)
            {
                // SqlConnection.Open throws on failure, so callers of this method see the
                // exception; it also throws InvalidOperationException if the connection is already
                // open. False is returned only when the state is not Open afterwards.
                _db.Open();
                if (Connected)
                    return true;
            }
            return false;
        }
        public void Close()
        {
            if (_db != null)
                _db.Close();
        }

        public DataSet GetDataSet(string cmd)
        {
            DataSet ds = new DataSet();
            // Records whether this call opened the connection, so a connection the caller opened
            // is left open afterwards.
            bool wasOpened = false;

            try
            {
                if (!Connected)
                {
                    Open();
                    wasOpened = true;
                }
                if (Connected)
                {
                    using (SqlCommand command = new SqlCommand(cmd, _db))
                    {
                        command.CommandType = CommandType.Text;
                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                            adapter.Fill(ds);
                    }
                    if (wasOpened)
                        Close();
                }
            }
            catch (Exception ex) { Trace.WriteLine("Exception in GetDataSet: " + ex.Message); }
            // Any failure, including a failed open, is written to Trace and an empty or partly
            // filled DataSet is returned, so callers cannot tell an error from a query that found
            // no rows.
            return ds;
        }

        public DataTable GetDataTable(string cmd)
        {
            DataTable dt = new DataTable();
            bool wasOpened = false;

            try
            {
                if (!Connected)
                {
                    Open();
                    wasOpened = true;
                }
                if (Connected)
                {
                    using (SqlCommand command = new SqlCommand(cmd, _db))
                    {
                        command.CommandType = CommandType.Text;
                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                            adapter.Fill(dt);
                    }
                    if (wasOpened)
                        Close();
                }
            }
            catch (Exception ex) { Trace.WriteLine("Exception in GetDataTable: " + ex.Message); }
            // Same error handling as GetDataSet: a failure leaves an empty or partly filled table.
            return dt;
        }

        /// <summary>
        /// Open a session to the database and run something just once, return its value
        /// </summary>
        public static T RunOnce<T>(Func<LocalDBConnection, T> run)
        {
            // Uses the parameterless constructor, so the server comes from the registry or
            // localhost, with integrated security. Returns default(T) when Open returns false; the
            // connection is disposed whether run returns or throws.
            using (LocalDBConnection cn = new LocalDBConnection())
            {
                if (cn.Open())
                    return run(cn);
            }
            return default(T);
        }

        public static void RunOnce(Action<LocalDBConnection> run)
        {
            using (LocalDBConnection cn = new LocalDBConnection())
            {
                if (cn.Open())
                    run(cn);
            }
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            // Closing and nulling under the lock makes a second Dispose do nothing, and a later
            // Open creates a fresh SqlConnection.
            lock (this)
            {
                if (_db != null)
                {
                    _db.Close();
                    _db.Dispose();
                    _db = null;
                }
            }
        }

        #endregion



    }
}
