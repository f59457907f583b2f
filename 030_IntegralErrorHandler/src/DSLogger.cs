/*
 * Writes Endogram records into a SQL Server database through two stored procedures over one
 * SqlConnection per instance. The constructors only build the connection string. The connection is
 * opened by Initialize or TryInitialize, or by Write on first use, and Dispose closes it. Write
 * always calls the log-write procedure, and also calls the event procedure when the severity is
 * InformationHigh or more severe. Each procedure call first gives the fields fallbacks and cuts
 * them to fixed lengths, then traces its parameters if it reports zero affected rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

using Microsoft.Win32;

namespace Integral.ErrorHandler
{
    /// <summary>
    /// Writes into DS event log database.
    /// </summary>
    public class DSLogger : IDisposable
    {
        /// <summary>
        /// Placeholder sent for an empty category, source or message; the next constant is the last
        /// fallback for user and computer names.
        /// </summary>
        const string unspecified = @"<null>";
        const string system = @"System";
        /// <summary>
        /// Names of the procedures run by ExecuteFLLog and ExecuteDSLog, both as
        /// CommandType.StoredProcedure.
        /// </summary>
        const string fllogSproc = @"sp_FLLogWrite";
        const string dslogSproc = @"ls_AddEvent";

        /// <summary>
        /// Null until Initialize or TryInitialize runs, and set back to null by Dispose or a failed
        /// TryInitialize; every access locks on the instance.
        /// </summary>
        SqlConnection _db;
        string _connection;
        /// <summary>
        /// Second choice for the user column when an Endogram carries no user; null when integrated
        /// security is used.
        /// </summary>
        string _userName;

        public DSLogger() : this(null, null, null) { }
        public DSLogger(string username, string password) : this(null, username, password) { }
        public DSLogger(string ipAddress) : this(ipAddress, null, null) { }
        /// <summary>
        /// A null or empty ipAddress makes BuildConnectionString read the server from the registry,
        /// and a null or empty username selects integrated security. No connection is opened here,
        /// so a bad address or login shows up only at the first Initialize, TryInitialize or Write.
        /// </summary>
        public DSLogger(string ipAddress, string username, string password)
        {
            _userName = username;
            _connection = BuildConnectionString(ipAddress, username, password);
        }

        /// <summary>
        /// Assemples the connection string based on the specified parameters.
        /// </summary>
        /// <param name="ipaddress">The server address to use.  If null or empty, gets the address from the registry.</param>
        /// <param name="username">The username used to login.  If null or empty assumes integrated security.</param>
        /// <param name="password">The password used to login.</param>
        /// <returns>The connection string.</returns>
        string BuildConnectionString(string ipaddress, string username, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            string server = ipaddress;

            // Lookup order is the argument, then the machine-wide ODBC data source key, then the
            // current user's key, then localhost; each step runs only while no server has been
            // found.
            if(string.IsNullOrEmpty(server))
            {
                // Any registry error, such as missing access rights, is swallowed so the lookup
                // falls through to the next source.
                try
                {
                    RegistryKey system = Registry.LocalMachine.OpenSubKey(@"Software\ODBC\ODBC.INI\DigitalSentry");
                    if (system != null)
                    {
                        object value = system.GetValue("Server");
                        if (value != null)
                            server = value.ToString();
                        system.Close();
                    }
                }
                catch { }
            }

            if (string.IsNullOrEmpty(server))
            {
                try
                {
                    RegistryKey user = Registry.CurrentUser.OpenSubKey(@"Software\ODBC\ODBC.INI\DigitalSentry");
                    if (user != null)
                    {
                        object value = user.GetValue("Server");
                        if (value != null)
                            server = value.ToString();
                        user.Close();
                    }
                }
                catch { }                
            }

            if (string.IsNullOrEmpty(server))
                server = "localhost"; // default to localhost

            builder.DataSource = server;

            // With no username the password argument is ignored and the Windows credentials of the
            // running process are used.
            if (string.IsNullOrEmpty(username))
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.IntegratedSecurity = false;
                builder.UserID = username;
                builder.Password = password;
            }
            
            builder.InitialCatalog = "DigitalSentry";
            // With PersistSecurityInfo false, SqlClient drops the password from an opened
            // connection's ConnectionString.
            builder.PersistSecurityInfo = false;

            return builder.ConnectionString;
        }

        /// <summary>
        /// Gets a value indicating whether the object has initalized the connection.
        /// </summary>
        public bool Initalized
        {
            get
            {
                lock (this)
                {
                    if (_db == null)
                        return false;
                    // A connection that exists but is closed or broken reports false, which makes
                    // Write open a new one.
                    return (_db.State == ConnectionState.Open);
                }
            }
        }

        /// <summary>
        /// Initializes the connection object and opens the connection.
        /// </summary>
        public void Initialize()
        {
            lock (this)
            {
                // Open failures propagate to the caller; TryInitialize is the variant that catches
                // them.
                _db = new SqlConnection(_connection);
                _db.Open();
            }
        }

        /// <summary>
        /// Tries to initialize the connection object and opens the connection.
        /// Prints error messages to the trace output if the initialization fails.
        /// </summary>
        /// <returns>True if the connection is initalized sucessfully, false otherwise.</returns>
        public bool TryInitialize()
        {
            lock (this)
            {
                try
                {
                    _db = new SqlConnection(_connection);
                    _db.Open();
                }
                catch (Exception e)
                {
                    // Rebuilds the connection string with any password replaced by asterisks
                    // before it goes to the trace output.
                    SqlConnectionStringBuilder safe = new SqlConnectionStringBuilder(_connection);
                    if (!string.IsNullOrEmpty(safe.Password))
                        safe.Password = "*****";

                    Trace.WriteLine(@"Failed to initialize DSLogger!");
                    Trace.WriteLine(@"  Connection String: " + safe.ConnectionString);
                    Trace.WriteLine(@"  Error: " + e.Message);

                    // Disposing and clearing the failed connection makes Initalized report false,
                    // so the next Write calls Initialize again.
                    if (_db != null)
                    {
                        _db.Dispose();
                        _db = null;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (_db != null)
                {
                    // Clearing _db makes a later Write open a new connection instead of using the
                    // disposed one.
                    _db.Close();
                    _db.Dispose();
                    _db = null;
                }
            }
        }

        /// <summary>
        /// Writes into the FLLog table and the EventLog table (severity is InformationHigh or more severe).
        /// </summary>
        /// <param name="e">The Endogram to write into the database.</param>
        public void Write(Endogram e)
        {
            // A null Endogram is ignored without opening a connection.
            if (e == null)
                return;

            lock (this)
            {
                // Opens on first use or after the connection dropped, and an open failure throws
                // out of Write. Initalized and Initialize take the same lock again, which Monitor
                // allows on the thread that already holds it.
                if (!Initalized)
                    Initialize();

                ExecuteFLLog(e);

                // Lower MessageSeverity values are more severe, so None through InformationHigh
                // pass. A Warning (3) reaches both procedures, while InformationMedium (7) reaches
                // only the log-write one.
                if (e.Severity <= MessageSeverity.InformationHigh)
                    ExecuteDSLog(e);
            }
        }

        /// <summary>
        /// Creates adn executes the SQL command for writing into the FLLog sreies tables.
        /// </summary>
        void ExecuteFLLog(Endogram e)
        {
            if (e == null)
                return;

            // Standard Parameters
            string username  = e.User;
            // User falls back from the Endogram to the constructor username to the system
            // placeholder, then is cut to 50 characters, so a 60-character name keeps its first
            // 50.
            if(string.IsNullOrEmpty(username))
                username = _userName;
            if(string.IsNullOrEmpty(username))
                username = system;
            if(username.Length > 50)
                username = username.Substring(0, 50);

            string computer = e.Computer;
            if(string.IsNullOrEmpty(computer))
                computer = System.Environment.MachineName;
            if(string.IsNullOrEmpty(computer))
                computer = system;
            if(computer.Length > 50)
                computer = computer.Substring(0, 50);

            // Endogram already stores [null] for a null category or source, so the placeholder
            // here only replaces an empty string; category is cut to 40 characters.
            string category = e.Category;
            if (string.IsNullOrEmpty(category))
                category = unspecified;
            if (category.Length > 40)
                category = category.Substring(0, 40);

            string source = e.Source;
            if(string.IsNullOrEmpty(source))
                source = unspecified;
            if(source.Length > 50)
                source = source.Substring(0, 50);

            // Cut to 200 characters; exception-based Endograms often exceed this because they hold
            // the whole inner exception chain.
            string message  = e.Message;
            if(string.IsNullOrEmpty(message))
                message = unspecified;
            if(message.Length > 200)
                message = message.Substring(0, 200);
            
            using(SqlCommand c = _db.CreateCommand())
            {
                c.CommandType = CommandType.StoredProcedure;
                c.CommandText = fllogSproc;
                c.Parameters.Add(new SqlParameter("Type",       category));
                c.Parameters.Add(new SqlParameter("Username",   username));
                c.Parameters.Add(new SqlParameter("IPAddress",  computer));
                c.Parameters.Add(new SqlParameter("ObjectDesc", source));
                c.Parameters.Add(new SqlParameter("ChangeDesc", message));

                int rowsAffected = c.ExecuteNonQuery();
                // Only a count of exactly zero is traced; ExecuteNonQuery returns -1 when the
                // procedure suppresses row counts, and that case is not traced.
                if (rowsAffected == 0)
                {
                    Trace.WriteLine(string.Format(@"Executing {0} affected 0 rows", fllogSproc));
                    Trace.WriteLine(string.Format(@"  type: {0}", category));
                    Trace.WriteLine(string.Format(@"  user: {0}", username)); 
                    Trace.WriteLine(string.Format(@"  ip:   {0}", computer));
                    Trace.WriteLine(string.Format(@"  obj:  {0}", source));
                    Trace.WriteLine(string.Format(@"  msg:  {0}", message));
                }
            }
        }

        enum DSEventSeverity
        {
            Informational = 0,
            Warning = 1,
            Critical = 2
        }

        /// <summary>
        /// Creates and executes the SQL command for writing into the EventLog series tables.
        /// </summary>
        void ExecuteDSLog(Endogram e)
        {
            if (e == null)
                return;

            // Standard Endogram Parameters
            string username = e.User;
            // Same fallbacks as ExecuteFLLog, but the limits differ: user 30, computer 128 and
            // message 2048 characters.
            if(string.IsNullOrEmpty(username))
                username = _userName;
            if(string.IsNullOrEmpty(username))
                username = system;
            if (username.Length > 30)
                username = username.Substring(0, 30);

            string computer = e.Computer;
            if(string.IsNullOrEmpty(computer))
                computer = System.Environment.MachineName;
            if(string.IsNullOrEmpty(computer))
                computer = system;
            if(computer.Length > 128)
                computer = computer.Substring(0, 128);

            string description = e.Message;
            if(string.IsNullOrEmpty(description))
                description = unspecified;
            if(description.Length > 2048)
                description = description.Substring(0, 2048);

            DSEventSeverity severity = GetDSEventSeverity(e.Severity);

            using(SqlCommand c = _db.CreateCommand())
            {
                c.CommandType = CommandType.StoredProcedure;
                c.CommandText = dslogSproc;
                c.Parameters.Add(new SqlParameter("Message",     description));
                c.Parameters.Add(new SqlParameter("Type",        (int)severity));
                c.Parameters.Add(new SqlParameter("Computer",    computer));
                c.Parameters.Add(new SqlParameter("User",        username));
                // Events are always written unacknowledged, and the Endogram ID is sent as the
                // error code.
                c.Parameters.Add(new SqlParameter("Acknowledge", false));
                c.Parameters.Add(new SqlParameter("ErrorCode",   e.ID));

                int rowsAffected = c.ExecuteNonQuery();
                if (rowsAffected == 0)
                {
                    Trace.WriteLine(string.Format(@"Executing {0} affected 0 rows", dslogSproc));
                    Trace.WriteLine(string.Format(@"  msg:    {0}", description));
                    Trace.WriteLine(string.Format(@"  type:   {0}", severity));
                    Trace.WriteLine(string.Format(@"  comptr: {0}", computer)); 
                    Trace.WriteLine(string.Format(@"  user:   {0}", username));
                    Trace.WriteLine(string.Format(@"  ecode:  {0}", e.ID));
                }
            }
        }

        /// <summary>
        /// Critical and Error become Critical (2), and Warning becomes Warning (1). Every other
        /// value becomes Informational (0), including FailureAudit and SuccessAudit, which do pass
        /// Write's filter.
        /// </summary>
        static DSEventSeverity GetDSEventSeverity(MessageSeverity severity)
        {
            switch (severity)
            {
                case MessageSeverity.Critical:
                case MessageSeverity.Error:
                    return DSEventSeverity.Critical;
                case MessageSeverity.Warning:
                    return DSEventSeverity.Warning;
                default:
                    return DSEventSeverity.Informational;
            }
        }
    }
}
