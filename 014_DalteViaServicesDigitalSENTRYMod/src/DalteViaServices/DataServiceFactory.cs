/*
 * Hands out DataService instances built by reflection from a type, host, user name, password and
 * Windows-auth flag. GetOrCreateDataService caches each authenticated instance under a
 * DataServiceInfo key and returns the cached one to later calls with equal arguments.
 * CreateDataService always builds a fresh instance that is never cached. Cache reads, writes and
 * Dispose all run under one lock, so concurrent callers get one shared instance per key.
 */
namespace DalteViaServices
{
    using System;
    using System.Collections.Generic;

    using ServiceCommon;

    /// <summary>
    /// An implementation of IDataServiceFactory
    /// </summary>
    public class DataServiceFactory : IDataServiceFactory, IDisposable
    {
        /// <summary>
        /// Guards the dictionary. Holding the lock across creation also stops two threads from
        /// building the same key at once.
        /// </summary>
        private readonly Object SyncLock = new Object();
        /// <summary>
        /// Only authenticated instances are stored here, and only GetOrCreateDataService adds to
        /// this cache.
        /// </summary>
        private readonly Dictionary<DataServiceInfo, DataService> _dataServiceInstances = new Dictionary<DataServiceInfo, DataService>();

        /// <summary>
        /// Builds the key from typeof(T) and the arguments, then delegates. Returns null when
        /// creation yields null or the service is not authenticated.
        /// </summary>
        public T GetOrCreateDataService<T>(
           String hostnameOrIpAddress,
           String userName,
           String password,
           Boolean useWindowsAuth = false) where T : DataService
        {
            var info = new DataServiceInfo(typeof(T), hostnameOrIpAddress, userName, password, useWindowsAuth);
            return this.GetOrCreateDataService<T>(info);
        }

        /// <summary>
        /// Instances returned from here are not cached, so the factory's Dispose never reaches them
        /// and the caller must dispose them.
        /// </summary>
        public T CreateDataService<T>(
           String hostnameOrIpAddress,
           String userName,
           String password,
           Boolean useWindowsAuth = false) where T : DataService
        {
            var info = new DataServiceInfo(typeof(T), hostnameOrIpAddress, userName, password, useWindowsAuth);
            return this.CreateDataService<T>(info);
        }

        private T GetOrCreateDataService<T>(DataServiceInfo info) where T : DataService
        {
            lock (this.SyncLock)
            {
                var result = this._dataServiceInstances.GetValueOrDefault(info);

                if (result != null)
                {
                    // The key includes typeof(T), and the stored object was created from that same
                    // type, so this cast matches.
                    return (T)result;
                }

                // Creation runs while the lock is held, so a slow connection blocks every other
                // factory call until it returns.
                result = this.CreateDataService<T>(info);

                // A null or unauthenticated result is returned as null and not stored, so the next
                // call with the same arguments tries again.
                if (result == null || !result.Authenticated)
                {
                    return default(T);
                }

                this._dataServiceInstances[info] = result;

                return (T)result;
            }
        }

        private T CreateDataService<T>(DataServiceInfo info) where T : DataService
        {
            // Activator needs a public constructor taking (String, String, String, Boolean) in
            // that order. A type without one throws MissingMethodException, and an exception
            // thrown by the constructor arrives wrapped in TargetInvocationException.
            return (T)Activator.CreateInstance(info.DataServiceType, info.HostnameOrIpAddress, info.UserName, info.Password, info.UseWindowsAuth);
        }
        /// <summary>
        /// Disposes every cached service while holding the lock, so no other call can read or add
        /// entries during disposal.
        /// </summary>
        public void Dispose()
        {
            lock (this.SyncLock)
            {
                foreach (var item in this._dataServiceInstances.Values)
                {
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Immutable cache key. Its properties are set only in the constructor, which lets the hash
        /// be computed once and stored.
        /// </summary>
        private class DataServiceInfo : IEquatable<DataServiceInfo>
        {
            private readonly int _hashCode;

            /// <summary>
            /// Gets the Type of <see cref="DataService"/>.
            /// </summary>
            public Type DataServiceType { get; private set; }

            /// <summary>
            /// Gets the IP address or Hostname of the VideoOS SQL Server database server.
            /// </summary>
            public String HostnameOrIpAddress { get; private set; }

            /// <summary>
            /// Gets the user name for authentication.
            /// </summary>
            public String UserName { get; private set; }

            /// <summary>
            /// Gets the password for authentication.
            /// </summary>
            public String Password { get; private set; }

            /// <summary>
            /// Gets a value indicating whether to use Windows Authentication instead of SQL Server Authentication.
            /// </summary>
            public Boolean UseWindowsAuth { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="DataServiceInfo"/> type.
            /// </summary>
            /// <param name="dataServiceType">Result value for <see cref="DataServiceType"/>.</param>
            /// <param name="hostnameOrIpAddress">Result value for <see cref="HostnameOrIpAddress"/>.</param>
            /// <param name="userName">Result value for <see cref="UserName"/>.</param>
            /// <param name="password">Result value for <see cref="Password"/>.</param>
            /// <param name="useWindowsAuth">Result value for <see cref="UseWindowsAuth"/>.</param>
            public DataServiceInfo(
               Type dataServiceType,
               String hostnameOrIpAddress,
               String userName,
               String password,
               Boolean useWindowsAuth)
            {
                this.DataServiceType = dataServiceType;
                this.HostnameOrIpAddress = hostnameOrIpAddress;
                this.UserName = userName;
                this.Password = password;
                this.UseWindowsAuth = useWindowsAuth;

                // Computed after all properties are assigned. Private setters keep the stored hash
                // valid for dictionary lookups.
                this._hashCode = this.GenerateHashCode();
            }

            private Int32 GenerateHashCode()
            {
                // Folds each field into a seed of 37 with a multiplier of 73. After the first step
                // the value is 37*73 = 2701 plus the type's hash, and overflow wraps silently in
                // the default unchecked context.
                var hashCode = 37;
                hashCode = (hashCode * 73) + this.DataServiceType.GetHashCode();
                // HostnameOrIpAddress must be non-null, or construction throws
                // NullReferenceException. A null UserName or Password adds 0 instead.
                hashCode = (hashCode * 73) + this.HostnameOrIpAddress.GetHashCode();
                hashCode = (hashCode * 73) + (this.UserName != null ? this.UserName.GetHashCode() : 0);
                hashCode = (hashCode * 73) + (this.Password != null ? this.Password.GetHashCode() : 0);
                hashCode = (hashCode * 73) + this.UseWindowsAuth.GetHashCode();
                return hashCode;
            }

            public override Int32 GetHashCode()
            {
                return this._hashCode;
            }

            public override Boolean Equals(Object obj)
            {
                return this.Equals(obj as DataServiceInfo);
            }

            /// <summary>
            /// String == compares ordinally and case-sensitively, so hosts "Server" and "server"
            /// give separate cache entries. Two null user names or passwords compare equal.
            /// </summary>
            public Boolean Equals(DataServiceInfo other)
            {
                return other != null && this.DataServiceType == other.DataServiceType &&
                       this.HostnameOrIpAddress == other.HostnameOrIpAddress &&
                       this.UserName == other.UserName &&
                       this.Password == other.Password &&
                       this.UseWindowsAuth == other.UseWindowsAuth;
            }
        }
    }
}
