/*
 * Extends the Entity Framework context with methods that call stored procedures. Three are
 * function imports, for video archive state, video input device data and immersive streams. The
 * rest wrap SQL Server login, role and database access procedures. Function imports build one
 * ObjectParameter per argument and run through the underlying ObjectContext. The wrappers send a
 * formatted exec command and report success as a bool. They pass back the command's result through
 * an out value that stays -1 when the call fails.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.SqlClient;
    using DalteViaServices.DigitalSENTRYModel;

    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// A null argument becomes a typed ObjectParameter with no value, so the procedure receives
        /// NULL for it instead of the call failing; the returned int is the count ExecuteFunction
        /// reports for the command.
        /// </summary>
        public virtual int vs_updateVideoArchiveState(Nullable<int> videoFileId, Nullable<int> storageLocationId, Nullable<int> fileNumber)
        {
            var videoFileIdParameter = videoFileId.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("VideoFileId", videoFileId) :
                new System.Data.Entity.Core.Objects.ObjectParameter("VideoFileId", typeof(int));

            var storageLocationIdParameter = storageLocationId.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("StorageLocationId", storageLocationId) :
                new System.Data.Entity.Core.Objects.ObjectParameter("StorageLocationId", typeof(int));

            var fileNumberParameter = fileNumber.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("FileNumber", fileNumber) :
                new System.Data.Entity.Core.Objects.ObjectParameter("FileNumber", typeof(int));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_updateVideoArchiveState", videoFileIdParameter, storageLocationIdParameter, fileNumberParameter);
        }

        /// <summary>
        /// Same null-to-typed-parameter pattern; frameserverversion is typed as short and
        /// BoardMiscData1 as string, so a null in either still reaches the procedure with the right
        /// parameter type.
        /// </summary>
        public virtual int vs_updateVideoInputDevice(Nullable<int> deviceid, Nullable<int> xpressserailnum, Nullable<int> frameserverserialnum, Nullable<short> frameserverversion, string boardMiscData1)
        {
            var deviceidParameter = deviceid.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("deviceid", deviceid) :
                new System.Data.Entity.Core.Objects.ObjectParameter("deviceid", typeof(int));

            var xpressserailnumParameter = xpressserailnum.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("xpressserailnum", xpressserailnum) :
                new System.Data.Entity.Core.Objects.ObjectParameter("xpressserailnum", typeof(int));

            var frameserverserialnumParameter = frameserverserialnum.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("frameserverserialnum", frameserverserialnum) :
                new System.Data.Entity.Core.Objects.ObjectParameter("frameserverserialnum", typeof(int));

            var frameserverversionParameter = frameserverversion.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("frameserverversion", frameserverversion) :
                new System.Data.Entity.Core.Objects.ObjectParameter("frameserverversion", typeof(short));

            var boardMiscData1Parameter = boardMiscData1 != null ?
                new System.Data.Entity.Core.Objects.ObjectParameter("BoardMiscData1", boardMiscData1) :
                new System.Data.Entity.Core.Objects.ObjectParameter("BoardMiscData1", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("vs_updateVideoInputDevice", deviceidParameter, xpressserailnumParameter, frameserverserialnumParameter, frameserverversionParameter, boardMiscData1Parameter);
        }

        /// <summary>
        /// Rows come back as an ObjectResult, which can be enumerated only once; materialize it
        /// with ToList if the rows are needed more than once.
        /// </summary>
        public virtual System.Data.Entity.Core.Objects.ObjectResult<sp_GetImmersiveStreams_Result> sp_GetImmersiveStreams(Nullable<byte> cameraId)
        {
            var cameraIdParameter = cameraId.HasValue ?
                new System.Data.Entity.Core.Objects.ObjectParameter("CameraId", cameraId) :
                new System.Data.Entity.Core.Objects.ObjectParameter("CameraId", typeof(byte));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GetImmersiveStreams_Result>("sp_GetImmersiveStreams", cameraIdParameter);
        }

        /// <summary>
        /// Returns false only for a SqlException, leaving changed at -1; any other exception type
        /// propagates to the caller. ExecuteStoreCommand turns the {0} and {1} placeholders into
        /// command parameters rather than pasting the values into the text.
        /// </summary>
        public virtual bool sys_sp_addrolemember(string roleName, string memberName, out int changed)
        {
            // Set before the try so the out parameter is assigned on every path, including the
            // catch.
            changed = -1;
            try
            {
                // DoNotEnsureTransaction stops Entity Framework from opening its own transaction
                // around this command, so it runs in whatever transaction is already active, if
                // any.
                changed = ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.DoNotEnsureTransaction,
                    "exec sp_addrolemember @rolename={0}, @membername={1}", roleName, memberName);
            }
            catch (SqlException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirror of sys_sp_addrolemember that removes the member from the role, with the same -1
        /// and false result on a SqlException.
        /// </summary>
        public virtual bool sys_sp_droprolemember(string roleName, string memberName, out int changed)
        {
            changed = -1;
            try
            {
                changed = ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.DoNotEnsureTransaction,
                    "exec sp_droprolemember @rolename={0}, @membername={1}", roleName, memberName);
            }
            catch (SqlException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The default database is fixed to DigitalSENTRY for every login created here, whatever
        /// database the connection is currently using.
        /// </summary>
        public virtual bool sys_sp_addlogin(string loginName, string password, out int changed)
        {
            changed = -1;
            try
            {
                changed = ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.DoNotEnsureTransaction,
                    "exec sp_addlogin @loginame={0}, @passwd={1}, @defdb={2}", loginName, password, "DigitalSENTRY");
            }
            catch (SqlException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes loginName as both the login and the database user name, which is why
        /// sys_sp_revokedbaccess can remove the user by the login name alone.
        /// </summary>
        public virtual bool sys_sp_grantdbaccess(string loginName, out int changed)
        {
            changed = -1;
            try
            {
                changed = ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.DoNotEnsureTransaction,
                    "exec sp_grantdbaccess @loginame={0}, @name_in_db={1}", loginName, loginName);
            }
            catch (SqlException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Acts on the server login; the database user is handled separately by
        /// sys_sp_revokedbaccess.
        /// </summary>
        public virtual bool sys_sp_droplogin(string loginName, out int changed)
        {
            changed = -1;
            try
            {
                changed = ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.DoNotEnsureTransaction,
                    "exec sp_droplogin @loginame={0}", loginName);
            }
            catch (SqlException)
            {
                return false;
            }
            return true;
        }

        public virtual bool sys_sp_revokedbaccess(string loginName, out int changed)
        {
            changed = -1;
            try
            {
                changed = ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.DoNotEnsureTransaction,
                    "exec sp_revokedbaccess @name_in_db={0}", loginName);
            }
            catch (SqlException)
            {
                return false;
            }
            return true;
        }

        public virtual bool sys_sp_password(string loginName, string oldPassword, string newPassword, out int changed)
        {
            changed = -1;
            try
            {
                changed = ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.DoNotEnsureTransaction,
                    "exec sp_password @old={0}, @new={1}, @loginame={2}", oldPassword, newPassword, loginName);
            }
            catch (SqlException)
            {
                return false;
            }
            return true;
        }
    }
}
