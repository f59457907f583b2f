using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // A data channel kept in the test, on whatever source it is given.
    internal sealed class TestDataChannel : DataChannel
    {
        public TestDataChannel(ISource source) : base(source, "till 1", 1, null) { }

        /// <summary>
        /// No rendering happens in these tests, so no provider is built.
        /// </summary>
        internal override object CreateProvider(RenderParameter parameter) { return null; }
    }

    // The XPA file reader with one data stream whose entries are stamped with the given UTC times.
    internal sealed class TestXpaReader : IntegralFileProvider.IIntegralFileProvider
    {
        readonly DateTime[] _times;

        public TestXpaReader(params DateTime[] times) { _times = times; }

        public IntegralFileProvider.DSGSReturnCodes LoadFile(string fileName) { return IntegralFileProvider.DSGSReturnCodes.DSGSR_OK; }
        public int NumVideoStreams { get { return 0; } }
        public int NumAudioStreams { get { return 0; } }
        public int NumTDStreams { get { return 1; } }
        /// <summary>
        /// Each request gets a fresh provider over the same times.
        /// </summary>
        public void GetSampleProvider(int streamNumber, IntegralFileProvider.StreamTypes streamType, out object provider) { provider = new TimedProvider(_times); }

        public void GetAllTDSamples(int streamNumber, out Array times, out Array ids, out Array isActives, out Array startTimes, out Array endTimes)
        {
            // Times are handed over as UTC FILETIME values, which are 100-ns ticks since 1601.
            times = Array.ConvertAll(_times, t => t.ToFileTimeUtc());
            ids = Array.ConvertAll(_times, t => "SALE");
            isActives = new bool[_times.Length];
            startTimes = new int[_times.Length];
            endTimes = new int[_times.Length];
        }
    }

    public class DataPointTests
    {
        /// <summary>
        /// Binding port 0 and then stopping leaves a free port with no listener, so connections to
        /// it are refused. Another process could take the port in between.
        /// </summary>
        internal static int ClosedLoopbackPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void DataSearchKeepsOnlyChannelsOfDataSources()
        {
            using (var source = new DataPointSource("tdhost", "127.0.0.1", ClosedLoopbackPort()))
            using (var search = new DataSearch())
            {
                // A channel on a non-data source is dropped, so only the channel on the
                // DataPointSource stays.
                search.InputChannels.Add(new TestDataChannel(new TestNetworkSource()));
                search.InputChannels.Add(new TestDataChannel(source));

                Assert.Single(search.InputChannels);
                Assert.Same(source, search.InputChannels[0].Source);
            }
        }

        [Fact]
        public void TransactionFromTheHostReadsItsItemsInOrder()
        {
            var record = new GardaRia.ServiceReferences.TD.Transaction
            {
                Id = 7,
                DeviceGuid = Guid.NewGuid(),
                Alarmed = true,
                TransactionItems = new[]
                {
                    new GardaRia.ServiceReferences.TD.TransactionItem { ID = 1, Text = "COFFEE 1.50" },
                    new GardaRia.ServiceReferences.TD.TransactionItem { ID = 2, Text = " TOTAL 1.50" }
                },
                AssociatedStreams = new GardaRia.ServiceReferences.TD.LinkedSource[0]
            };

            using (var source = new DataPointSource("tdhost", "127.0.0.1", ClosedLoopbackPort()))
            {
                var transaction = new DataTransaction(source, record);

                // Item texts are joined in order with nothing added, so the second item's leading
                // space is the only separator.
                Assert.Equal("COFFEE 1.50 TOTAL 1.50", transaction.Text);
                Assert.True(transaction.Alarmed);
                Assert.Throws<NotSupportedException>(() => transaction.Items.Clear());
            }
        }

        [Fact]
        public void OpeningATransactionHostThatIsNotThereFailsAndStaysDisconnected()
        {
            using (var source = new DataPointSource("tdhost", "127.0.0.1", ClosedLoopbackPort()))
            {
                // A refused connection surfaces as a CommunicationException, and the source must
                // not be left half-connected.
                Assert.ThrowsAny<CommunicationException>(() => source.Open());
                Assert.Equal(ConnectionState.Disconnected, source.ConnectionStatus);
            }
        }

        [Fact]
        public void AnXpaDataStreamsProviderGivesItsEntriesAtTheirRecordedTimes()
        {
            var recorded = new DateTime(2020, 5, 4, 10, 30, 0, DateTimeKind.Utc);
            using (var file = new ObraNia.Sources.File())
            {
                var channel = new XpaDataChannel(file, 0, new TestXpaReader(recorded));

                var provider = (IntegralBaseSampleProvider.IIntegralSampleProvider2)channel.CreateProvider(null);
                Array times, flags;
                provider.GetSampleDetails(out times, out flags);

                // The provider must give back the same FILETIME the reader reported, with no
                // time-zone shift.
                Assert.Equal(new[] { recorded.ToFileTimeUtc() }, (long[])times);
            }
        }
    }
}
