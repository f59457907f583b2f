using System;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using DalteViaServices;
using DalteViaServices.DigitalSENTRYModel;
using Xunit;

namespace Client.Tests.DataServices
{
    /// <summary>
    /// The context loads the embedded model metadata and turns queries into SQL; no server is
    /// contacted (only ToString is called, which never opens the connection).
    /// </summary>
    public class DigitalSENTRYModelTests
    {
        /// <summary>
        /// The provider connection is never opened, so the server it names need not exist. The
        /// metadata resource names must match those embedded with the model, or loading fails.
        /// </summary>
        private static DbContext CreateContext()
        {
            // The same metadata names DataService.GetConnectionString uses.
            var connectionString = new EntityConnectionStringBuilder
            {
                Provider = "System.Data.SqlClient",
                ProviderConnectionString = @"Data Source=127.0.0.1\DS_MSSQLSERVER;User ID=u;Password=p",
                Metadata = "res://*/DigitalSENTRYModel.Entities.csdl|res://*/DigitalSENTRYModel.Entities.ssdl|res://*/DigitalSENTRYModel.Entities.msl"
            }.ToString();
            // Loaded by name through reflection. If the context class is renamed, GetType returns
            // null and CreateInstance throws.
            var type = typeof(DataService).Assembly.GetType("DalteViaServices.DigitalSENTRYModel.DigitalSENTRYEntities");
            return (DbContext)Activator.CreateInstance(type, connectionString);
        }

        [Fact]
        public void QueryOverEntitySet_BuildsSqlOverItsTable()
        {
            using (var context = CreateContext())
            {
                // ToString on the query gives its SQL without running it.
                var sql = context.Set<IPCamera>().Where(c => c.CameraID == 5).ToString();

                Assert.Contains("[dbo].[IPCameras]", sql);
                Assert.Contains("[CameraID]", sql);
            }
        }

        [Fact]
        public void NavigationProperty_JoinsThroughItsForeignKey()
        {
            using (var context = CreateContext())
            {
                // Filtering on the navigation property forces a JOIN to the configuration table,
                // keyed by CameraId.
                var sql = context.Set<ImmersiveStream>().Where(s => s.ImmersiveCameraConfiguration.Mode == "immersive").ToString();

                Assert.Contains("JOIN [dbo].[ImmersiveCameraConfiguration]", sql);
                Assert.Contains("[CameraId]", sql);
            }
        }

        [Fact]
        public void TableValuedFunction_IsCalledInSql()
        {
            using (var context = CreateContext())
            {
                var method = context.GetType().GetMethod("f_ActivityByDates");
                // A null for every parameter is enough, since the query is only translated, never
                // run.
                var args = method.GetParameters().Select(p => (object)null).ToArray();
                var query = (IQueryable<f_ActivityByDates_Result>)method.Invoke(context, args);

                // The cast to ObjectQuery reaches ToTraceString, which gives the SQL without
                // executing it.
                Assert.Contains("[dbo].[f_ActivityByDates]", ((ObjectQuery)query).ToTraceString());
            }
        }

        [Fact]
        public void StoredProcedures_AreFunctionImportsOfTheContainer()
        {
            using (var context = CreateContext())
            {
                // The conceptual-model container lists stored procedures as function imports.
                var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
                var container = workspace.GetEntityContainer("DigitalSENTRYEntities", DataSpace.CSpace);

                Assert.Contains(container.FunctionImports, f => f.Name == "sp_DatabaseVersion");
                Assert.Contains(container.FunctionImports, f => f.Name == "sp_GetCameraMotionStorageSchedule");
            }
        }
    }
}
