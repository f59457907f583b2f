/*
 * Base for the database services. The constructor resolves the server address, builds an Entity
 * Framework connection string, opens one shared context and reads the database version, recording
 * success in Authenticated instead of throwing. Subclasses then reach the database through
 * GetEntities, which throws unless authentication succeeded, and check the version through the
 * IsVersion helpers. SyncLock guards that shared context, which SaveChanges and Dispose also act
 * on.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using DalteViaServices.DigitalSENTRYModel;
using DSEntities.Models;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using ServiceCommon.ControlPointCache;

namespace DalteViaServices
{
    public abstract class DataService : IDataService, IDisposable
    {
        private bool _authenticated;
        private readonly DigitalSENTRYEntities _entities;
        private readonly SqlProviderServices _providerInstance = SqlProviderServices.Instance;
        private readonly Version _databaseVersion;
        private readonly string _serverAddress;
        public bool Authenticated {get {return _authenticated;}}
        public Version DatabaseVersion { get { return _databaseVersion; } }
        public string ServerAddress { get { return _serverAddress; } }
        public bool UseWindowsAuthentication { get; private set; }
		/// <summary>
		/// Shared with subclasses so that their queries and this class's calls serialize on the one
		/// context.
		/// </summary>
		protected readonly object SyncLock = new object();

        protected DataService(string hostnameOrIpAddress, string userName, string password, bool useWindowsAuth)
        {
            // Looks the address up in the control point cache, retrying with the host name the
            // cache returns for it. When a port other than "0000" is found, it is appended as
            // ",port", the form that GetConnectionString splits on.
            try
            {
                var controlPointInstance = new CacheFile();
                var integralSystemInfo = controlPointInstance.GetSystemByIp(hostnameOrIpAddress);
                if (integralSystemInfo == null)
                {
                    var ip = controlPointInstance.GetHostNameFromIp(hostnameOrIpAddress);
                    integralSystemInfo = controlPointInstance.GetSystemByIp(ip);
                }
                if (integralSystemInfo.SQLPort != null)
                {
                    var serverPortString = integralSystemInfo.SQLPort.ToString();
                    if (!serverPortString.Equals("0000"))
                    {
                        hostnameOrIpAddress = hostnameOrIpAddress + "," + serverPortString;
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
                UseWindowsAuthentication = useWindowsAuth;
                var connectionString = GetConnectionString(hostnameOrIpAddress, userName, password, useWindowsAuth);
                DalteViaServices.DigitalSENTRYModel.sp_DatabaseVersion_Result sp_DatabaseVersion;
                // A failure to connect, to read the version or to parse it sets Authenticated to
                // false instead of propagating, and DatabaseVersion then stays null.
                lock (SyncLock)
                {
                    try
                    {
                        _serverAddress = hostnameOrIpAddress;
                        _entities = new DigitalSENTRYEntities(connectionString);
                        sp_DatabaseVersion = _entities.sp_DatabaseVersion().First();
                        _databaseVersion = Version.Parse(sp_DatabaseVersion.DatabaseVersion);
                        _authenticated = true;
                    }
                    catch
                    {
                        _authenticated = false;
                    }
                }
        }

        /// <summary>
        /// Inserts the DS_MSSQLSERVER instance name before any port: "srv" becomes
        /// "srv\DS_MSSQLSERVER" and "srv,1500" becomes "srv\DS_MSSQLSERVER,1500". Windows
        /// authentication also sets the DigitalSENTRY catalog, while SQL authentication sets only
        /// the user and password. The SQL string is then wrapped in an Entity Framework string that
        /// points at the model's embedded csdl, ssdl and msl resources.
        /// </summary>
        protected string GetConnectionString(string hostnameOrIpAddress, string user, string password, bool useWindowsAuth)
        {
            var sqlConnectionString = new SqlConnectionStringBuilder
            {
                DataSource = hostnameOrIpAddress.IndexOf(',') < 0
                    ? hostnameOrIpAddress + "\\DS_MSSQLSERVER"
                    : hostnameOrIpAddress.Insert(hostnameOrIpAddress.IndexOf(','), "\\DS_MSSQLSERVER"),
                PersistSecurityInfo = true,
                MultipleActiveResultSets = true,
                ApplicationName = "EntityFramework"
            };

            if (useWindowsAuth)
            {
                sqlConnectionString.InitialCatalog = "DigitalSENTRY";
                sqlConnectionString.IntegratedSecurity = true;                 
            }
            else
            {
                sqlConnectionString.UserID = user;
                sqlConnectionString.Password = password;
            }

            var sqlString = sqlConnectionString.ToString();
            var entityConnectionString = new EntityConnectionStringBuilder
            {
                Provider = "System.Data.SqlClient",
                ProviderConnectionString = sqlString,
                Metadata = "res://*/DigitalSENTRYModel.Entities.csdl|" +
                           "res://*/DigitalSENTRYModel.Entities.ssdl|" +
                           "res://*/DigitalSENTRYModel.Entities.msl"
            };

            return entityConnectionString.ToString();
        }

        /// <summary>
        /// Persists whatever the shared context tracks, including changes made by any caller of
        /// GetEntities.
        /// </summary>
        public void SaveChanges()
        {
            lock (SyncLock)
            {
                _entities.SaveChanges();
            }
        }

        /// <summary>
        /// Version.Parse throws on a malformed string.
        /// </summary>
        protected bool IsVersionEqual(string version)
        {
            return IsVersionEqual(Version.Parse(version));
        }

        protected bool IsVersionEqual(Version version)
        {
            return DatabaseVersion == version;
        }

        protected bool IsVersionEqualOrGreaterThan(string version)
        {
            return IsVersionEqualOrGreaterThan(Version.Parse(version));
        }

        protected bool IsVersionEqualOrGreaterThan(Version version)
        {
            return DatabaseVersion >= version;
        }

        /// <summary>
        /// Hands out the one shared context rather than a new one; the callers in this document use
        /// it under SyncLock.
        /// </summary>
        internal DigitalSENTRYEntities GetEntities()
        {
            if (!_authenticated)
            {
                throw new InvalidOperationException("Not authenticated!!!");
            }
            DigitalSENTRYEntities entities;
            lock (SyncLock)
            {
                entities = _entities;
            }
            return entities;
        }

        public void Dispose()
        {
			lock (SyncLock)
			{
				_entities.Dispose();
			}
		}
    }
}
