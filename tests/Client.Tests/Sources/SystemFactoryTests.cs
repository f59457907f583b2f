using System;
using System.Threading.Tasks;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // Systems are cached process-wide, so these tests run one at a time with the other sources tests.
    [Collection("Sources")]
    public class SystemFactoryTests
    {
        // A system is created once and found again by its address and port: under its user, or
        // under any user when none is given; removing it drops it from the cache.
        [Fact]
        public void ACreatedSystemIsFoundInTheCacheUntilItIsRemoved()
        {
            int port = DataPointTests.ClosedLoopbackPort();
            var system = SystemFactory.FindOrCreateSystem<ITransactionalDataSource>("127.0.0.1", port, "user", "pw");
            try
            {
                Assert.NotNull(system);
                Assert.Same(system, SystemFactory.FindOrCreateSystem<ITransactionalDataSource>("127.0.0.1", port, "user", "pw"));
                Assert.Same(system, SystemFactory.FindSystem<ITransactionalDataSource>("127.0.0.1", port, null));
                Assert.Null(SystemFactory.FindSystem<ITransactionalDataSource>("127.0.0.1", port, "someone else"));
                Assert.Contains(system, SystemFactory.Systems);
            }
            finally
            {
                SystemFactory.RemoveSystem(system);
            }

            Assert.Null(SystemFactory.FindSystem<ITransactionalDataSource>("127.0.0.1", port, "user"));
            Assert.DoesNotContain(system, SystemFactory.Systems);
        }

        // A domain account is cached under no username; removing the system drops that entry too,
        // so the disposed system is not handed out again.
        [Fact]
        public void ARemovedSystemWithADomainAccountIsNoLongerFound()
        {
            int port = DataPointTests.ClosedLoopbackPort();
            var system = SystemFactory.FindOrCreateSystem<ITransactionalDataSource>("127.0.0.1", port, "DOMAIN\\user", "pw");
            SystemFactory.RemoveSystem(system);

            Assert.Null(SystemFactory.FindSystem<ITransactionalDataSource>("127.0.0.1", port, "DOMAIN\\user"));
        }

        // Where nothing listens every probe fails (no database login, no transaction host, no
        // recorder answers): the kind of recorder stays unknown, no system is made and none cached.
        [Fact]
        public void AnAddressWhereNothingListensGivesNoRecorderSystem()
        {
            int port = DataPointTests.ClosedLoopbackPort();
            var probe = Task.Run(() => SystemFactory.FindOrCreateSystem<IDVRSystem>("127.0.0.1", port, "user", "pw"));

            Assert.True(probe.Wait(TimeSpan.FromMinutes(2)));
            Assert.Null(probe.Result);
            Assert.Null(SystemFactory.FindSystem<IDVRSystem>("127.0.0.1", port, "user"));
            Assert.DoesNotContain(SystemFactory.Systems, s => s.Port == port);
        }

        // A recorder endpoint made for a host name (as DSSystem makes its recorders) is found again
        // by that name, as CameraSpecifier.ToCamera looks it up.
        [Fact]
        public void AnEndpointCreatedForAHostNameIsFoundByThatName()
        {
            int port = DataPointTests.ClosedLoopbackPort();
            var recorder = SourceFactory.Instance.FindOrCreateEndpoint<RViewSource>("localhost", port, "user", "pw");
            try
            {
                Assert.NotNull(recorder);
                Assert.Same(recorder, SourceFactory.Instance.FindSource<IRecorder>("localhost", port, "user"));
            }
            finally
            {
                SourceFactory.Instance.RemoveEndpoint(recorder);
            }
        }
    }
}
