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

        internal override object CreateProvider(RenderParameter parameter) { return null; }
    }

    public class DataPointTests
    {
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
                Assert.ThrowsAny<CommunicationException>(() => source.Open());
                Assert.Equal(ConnectionState.Disconnected, source.ConnectionStatus);
            }
        }
    }
}
