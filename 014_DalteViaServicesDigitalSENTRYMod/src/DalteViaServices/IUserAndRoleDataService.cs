using System;
using System.Collections.Generic;
using DalteViaServices.DigitalSENTRYModel;
using DSEntities.Models;

namespace DalteViaServices
{
    /// <summary>Database users and roles of a recorder, with a cache of the users.</summary>
    public interface IUserAndRoleDataService : IDataService, IDisposable
    {
        /// <summary>
        /// The interface extends IDisposable, so whoever holds an instance owns its disposal.
        /// </summary>
        bool CachingEnabled { get; set; }
        DateTime GetPasswordExpiration(string user);
        bool ChangePassword(string user, string oldPassword, string newPassword);
        bool AddUser(string user, string password);
        bool RemoveUser(string user);
        IList<syslogins> GetUsers();
        List<string> GetUserCameras(string userName);
        /// <summary>
        /// The parameter has the type GetUserCameras returns, so the two calls chain.
        /// </summary>
        List<int> GetUserCamerasIds(List<string> userCameras);
        IList<sp_GetDSRoles_Result> GetUserRoles(string user);
        IList<sp_GetDSRoles_Result> GetRoles();
        IList<syslogins> GetRoleUsers(string role);
        bool RoleHasUser(string role, string user);
        bool AddRoleUser(string role, string user);
        bool RemoveRoleUser(string role, string user);
        void RefreshCache();
        /// <summary>
        /// The cached lookups stand beside uncached ones such as RoleHasUser and GetUserRoles.
        /// </summary>
        bool CachedUserHasRole(string userName, string roleName);
        DsUser GetCachedUser(string userName);
    }
}
