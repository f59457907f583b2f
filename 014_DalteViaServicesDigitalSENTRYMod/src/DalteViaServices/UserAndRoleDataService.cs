/*
 * Wraps database calls for logins, roles, passwords and camera assignments, and keeps an in-memory
 * list of users with their roles for fast lookups. Because C# locks are reentrant on the same
 * thread, composite methods such as GetUserRoles, GetRoleUsers and CreateDsUser can call the other
 * SyncLock-guarded methods without blocking themselves. A repeating five-minute timer also
 * rebuilds the cache. Cache readers take only _cacheLock, so they wait while RefreshCache holds it
 * to build a new list, and they never see a half-built list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalteViaServices.DigitalSENTRYModel;
using DSEntities.Models;
using ServiceCommon.Threading;

namespace DalteViaServices
{
    /// <summary>
    /// SyncLock guards the database calls and _cacheLock guards the user cache. RefreshCache takes
    /// SyncLock and then _cacheLock, and the methods that change data take SyncLock and then call
    /// RefreshCache.
    /// </summary>
    public class UserAndRoleDataService : DataService, IUserAndRoleDataService
    {
        /// <summary>
        /// Runs RefreshCache every five minutes from construction until the explicit Dispose clears
        /// it.
        /// </summary>
        private readonly ITimeoutDispatcher _dispatcher;
        /// <summary>
        /// Guards _userCache and _cachingEnabled; the CachingEnabled property and the cache readers
        /// lock on this object.
        /// </summary>
        private readonly object _cacheLock;

        /// <summary>
        /// Replaced by a new list on each refresh rather than cleared in place, and filled with
        /// DsUser objects built by CreateDsUser.
        /// </summary>
        private List<DsUser> _userCache;

        private bool _cachingEnabled;
        /// <summary>
        /// Turning caching off makes RefreshCache return at once and stops the mutating methods
        /// from refreshing, but the last cached list stays readable through GetCachedUser.
        /// </summary>
        public bool CachingEnabled
        {
            get { lock (_cacheLock) return _cachingEnabled; }
            set { lock (_cacheLock) { _cachingEnabled = value; } }
        }

        public UserAndRoleDataService(string hostnameOrIpAddress, string userName, string password, bool useWindowsAuth) : base(hostnameOrIpAddress, userName, password, useWindowsAuth)
        {
            _dispatcher = new TimeoutDispatcher();
            // Must be assigned before the CachingEnabled setter below, which locks on it; locking
            // on null would throw.
            _cacheLock = new object();

            _userCache = new List<DsUser>();

            // This way, we will always turn on caching at the beginning
            CachingEnabled = true;
            // Loads the cache synchronously, so lookups work straight after construction; the
            // timer handles later refreshes.
            RefreshCache();
            _dispatcher.AddRepeating(RefreshCache, TimeSpan.FromMinutes(5));
        }

        public DateTime GetPasswordExpiration(string user)
        {
            lock (SyncLock)
            {
                var entities = GetEntities();
                var result = entities.sp_GetPasswordExpiration(user);
                var expString = result.FirstOrDefault();
                // When the procedure returns no rows or a null value, FirstOrDefault yields null
                // and the method reports DateTime.MaxValue.
                return expString.HasValue ? expString.Value : DateTime.MaxValue;
            }
        }

        public bool ChangePassword(string user, string oldPassword, string newPassword)
        {
            lock (SyncLock)
            {
                int result;
                var entities = GetEntities();
                var flag = entities.sys_sp_password(user, oldPassword, newPassword, out result);
                // On failure it returns before touching the expiration, saving or refreshing the
                // cache.
                if (flag == false)
                    return false;
                // After a successful change the expiration becomes the current local time plus 100
                // years.
                entities.sp_UpdatePasswordExpiration(user, DateTime.Now.AddYears(100));
                SaveChanges();

                if (CachingEnabled)
                    RefreshCache();
                
                return flag;
            }
        }


        public bool AddUser(string user, string password)
        {
            lock (SyncLock)
            {
                int result;
                var entities = GetEntities();
                // login
                var flag = entities.sys_sp_addlogin(user, password, out result);
                // Stops before granting database access when the login cannot be created.
                if (flag == false)
                    return false;

                // grant db access to user
                entities.sys_sp_grantdbaccess(user, out result);
                // New logins get the same expiration of current time plus 100 years.
                entities.sp_UpdatePasswordExpiration(user, DateTime.Now.AddYears(100));
                SaveChanges();

                if (CachingEnabled)
                    RefreshCache();
                return true;
            }
        }

        public bool RemoveUser(string user)
        {
            lock (SyncLock)
            {
                int result;
                var entities = GetEntities();
                // remove login
                var flag = entities.sys_sp_droplogin(user, out result);
                // Stops before revoking database access when the login cannot be dropped.
                if (flag == false)
                    return false;

                // revoke database access to user
                entities.sys_sp_revokedbaccess(user, out result);
                SaveChanges();

                if (CachingEnabled)
                    RefreshCache();
                return true;
            }
        }

        public IList<syslogins> GetUsers()
        {
            lock (SyncLock)
            {
                var entities = GetEntities();
                var users = new List<syslogins>();
                // Keeps only logins whose default database is DigitalSENTRY, and excludes one
                // account by its literal name.
                users.AddRange(entities.syslogins.Where(account => account.dbname == "DigitalSENTRY" && account.name != "CC3CBD77452F4fd398D9C9134293A4E5"));
                return users.ToList();
            }
        }

        public List<string> GetUserCameras(string userName)
        {
            lock (SyncLock)
            {
                var entities = GetEntities();
                // Returns the camera names from rows whose UserName equals userName exactly; an
                // unknown user gives an empty list.
                var results = entities.UserCameraAssignments.Where(uca => uca.UserName == userName).Select(uca => uca.CameraName).ToList();

                return results.ToList();
            }
        }

        public List<int> GetUserCamerasIds(List<string> userCameras)
        {
            lock (SyncLock)
            {
                var entities = GetEntities();
                // Names with no CameraAssignments row are dropped, so the result can be shorter
                // than the input, and its order follows the query rather than the input list.
                var results = entities.CameraAssignments.Where(uca => userCameras.Contains(uca.CameraName)).Select(uca => uca.CameraId).ToList();

                return results.ToList();
            }
        }

        /// <summary>
        /// Runs one sp_GetUserRightsNew query per role: with 5 roles, GetRoles runs once and
        /// RoleHasUser runs five times, and each of those reloads the same user's rights.
        /// </summary>
        public IList<sp_GetDSRoles_Result> GetUserRoles(string user)
        {
            lock (SyncLock)
            {
                var roles = GetRoles();
                var userRoles = new List<sp_GetDSRoles_Result>();
                foreach (var role in roles)
                {
                    if (RoleHasUser(role.RoleName, user))
                        userRoles.Add(role);
                }
                return userRoles.ToList();
            }
        }

        public IList<sp_GetDSRoles_Result> GetRoles()
        {
            lock (SyncLock)
            {
                var entities = GetEntities();
                var roles = entities.sp_GetDSRoles();
                return roles.ToList();
            }
        }

        /// <summary>
        /// Uses the same pattern over logins, so 20 logins cost 20 rights queries for this one
        /// role.
        /// </summary>
        public IList<syslogins> GetRoleUsers(string role)
        {
            lock (SyncLock)
            {
                var users = GetUsers();
                var roleUsers = new List<syslogins>();
                foreach (var user in users)
                {
                    if (RoleHasUser(role, user.name))
                        roleUsers.Add(user);
                }
                return roleUsers.ToList();
            }
        }

        public bool RoleHasUser(string role, string user)
        {
            lock (SyncLock)
            {
                var entities = GetEntities();
                var results = entities.sp_GetUserRightsNew(user).ToList();
                // A role counts only when DbRole equals the given name exactly.
                return results.Any(r => r.DbRole == role);
            }
        }

        public bool AddRoleUser(string role, string user)
        {
            lock (SyncLock)
            {
                int result;
                var entities = GetEntities();
                var flag = entities.sys_sp_addrolemember(role, user, out result);
                // Saves only on success, but the cache below is refreshed either way when caching
                // is on.
                if (flag)
                    SaveChanges();

                if (CachingEnabled)
                    RefreshCache();
                return flag;
            }
        }

        public bool RemoveRoleUser(string role, string user)
        {
            lock (SyncLock)
            {
                int result;
                var entities = GetEntities();
                var flag = entities.sys_sp_droprolemember(role, user, out result);
                if (flag)
                    SaveChanges();

                if (CachingEnabled)
                    RefreshCache();
                return flag;
            }
        }

        public void RefreshCache()
        {
            lock (SyncLock)
            lock (_cacheLock)
            {
                // Reading CachingEnabled takes _cacheLock again, which works because this thread
                // already holds it.
                if (!CachingEnabled)
                    return;

                // Reset the user cache
                _userCache = new List<DsUser>();

                // Populate it with users from the database
                var users = GetUsers();
                if (users == null || users.Count < 1)
                    return;
                foreach (var user in users)
                {
                    // CreateDsUser runs further queries for each user (the expiration, the roles,
                    // and one rights query per role) while both locks are held.
                    _userCache.Add(CreateDsUser(user));
                }
            }
        }

        public bool CachedUserHasRole(string userName, string roleName)
        {
            lock (_cacheLock)
            {
                var user = GetCachedUser(userName);
                // A user who is not cached reports no roles; role names compare exactly.
                return user != null && user.Roles.Any(r => r.Name == roleName);
            }
        }

        public DsUser GetCachedUser(string userName)
        {
            lock (_cacheLock)
            {
                var user = _userCache.FirstOrDefault(u => u.Name == userName);
                // Returns Clone of the match rather than the cached instance, or null when no
                // cached name equals userName exactly.
                return user == null ? null : user.Clone();
            }
        }

        /// <summary>
        /// Builds a DsUser from a login row, reading its password expiration and roles from the
        /// database through the locked methods above.
        /// </summary>
        private DsUser CreateDsUser(syslogins user)
        {
            // Id is read from the first four bytes of sid by BitConverter.ToInt32 in the machine's
            // byte order, so sid must hold at least four bytes.
            var dsUser = new DsUser
            {
                Id = BitConverter.ToInt32(user.sid, 0),
                Name = user.name,
                Password = user.password,
                PasswordExpiration = GetPasswordExpiration(user.name),
                Roles = new List<DsRole>()
            };
            var roles = GetUserRoles(user.name);
            // With no roles, Roles stays the empty list set above.
            if (roles == null || roles.Count < 1)
                return dsUser;
            foreach (var role in roles)
            {
                dsUser.Roles.Add(CreateDsRole(role));
            }
            return dsUser;
        }

        private DsRole CreateDsRole(sp_GetDSRoles_Result role)
        {
            return new DsRole
            {
                Id = (int)(role.RoleId.HasValue ? role.RoleId : (short)-1).Value,
                Name = role.RoleName
            };
        }

        // Stop the timeout dispatcher
        void IDisposable.Dispose()
        {
            // Clears the repeating refresh while holding _cacheLock.
            lock (_cacheLock)
            {
                _dispatcher.Clear();
            }
            
            // The unqualified call binds to the class's public Dispose, not to this explicit
            // implementation.
            Dispose();
        }
    }
}
