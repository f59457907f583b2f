using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Integral.Communication;
using Xunit;

namespace Client.Tests.Communication
{
    public class TcpListenerTests
    {
        /// <summary>
        /// Port 0 makes the system choose a free port, which is released at once for the listener
        /// to bind.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static TcpClient Connect(int port)
        {
            var client = new TcpClient();
            // The listener may not accept yet right after StartListening, so a refused connect is
            // retried 50 times 100 ms apart, and the 51st failure is thrown.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    client.Connect(IPAddress.Loopback, port);
                    return client;
                }
                catch (SocketException) when (attempt < 50)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        private static byte[] Take(BlockingCollection<byte[]> received)
        {
            byte[] bytes;
            // The 5 second limit turns a missing event into a failure with a message and not a
            // hung test.
            Assert.True(received.TryTake(out bytes, 5000), "no PortEvent");
            return bytes;
        }

        [Fact]
        public void BytesSentByEachClient_ArriveAsPortEvents()
        {
            var received = new BlockingCollection<byte[]>();
            var listener = new ITTCPListener { portNum = FreePort() };
            // The handler may run off the test thread, so a BlockingCollection carries the bytes
            // across and lets Take wait for them.
            listener.PortEvent += (sender, args) => received.Add(args.bytes);
            listener.StartListening();
            try
            {
                using (TcpClient first = Connect(listener.portNum))
                {
                    first.GetStream().Write(new byte[] { 1, 2, 3 }, 0, 3);
                    // Each write is checked before the next is sent, so two writes cannot merge
                    // into one read.
                    Assert.Equal(new byte[] { 1, 2, 3 }, Take(received));

                    // A second connection gets its own handler while the first stays open.
                    using (TcpClient second = Connect(listener.portNum))
                    {
                        second.GetStream().Write(new byte[] { 9 }, 0, 1);
                        Assert.Equal(new byte[] { 9 }, Take(received));
                    }

                    // The first connection must still be served after the second one has closed.
                    first.GetStream().Write(new byte[] { 4 }, 0, 1);
                    Assert.Equal(new byte[] { 4 }, Take(received));
                }
            }
            finally
            {
                listener.StopListening();
            }
        }

        [Fact]
        public void AClosedConnection_IsDropped_AndANewOneIsServed()
        {
            var received = new BlockingCollection<byte[]>();
            var listener = new ITTCPListener { portNum = FreePort() };
            listener.PortEvent += (sender, args) => received.Add(args.bytes);
            listener.StartListening();
            try
            {
                using (TcpClient first = Connect(listener.portNum))
                {
                    first.GetStream().Write(new byte[] { 5 }, 0, 1);
                    Assert.Equal(new byte[] { 5 }, Take(received));
                }

                // After the first client has closed, the listener must still accept and serve a
                // new connection.
                using (TcpClient again = Connect(listener.portNum))
                {
                    again.GetStream().Write(new byte[] { 6, 7 }, 0, 2);
                    Assert.Equal(new byte[] { 6, 7 }, Take(received));
                }
                // No further event may come from either closed connection, including an empty one.
                Assert.False(received.TryTake(out _, 300));
            }
            finally
            {
                listener.StopListening();
            }
        }

        [Fact]
        public void StopListening_ReturnsWhileAClientIsIdle_AndTheListenerServesAgainAfterARestart()
        {
            var received = new BlockingCollection<byte[]>();
            var listener = new ITTCPListener { portNum = FreePort() };
            listener.PortEvent += (sender, args) => received.Add(args.bytes);
            listener.StartListening();
            using (TcpClient idle = Connect(listener.portNum))
            {
                idle.GetStream().Write(new byte[] { 1 }, 0, 1);
                Assert.Equal(new byte[] { 1 }, Take(received));
                // StopListening runs in a task with a time limit, so a hang fails the test and
                // does not block the run; the idle client is still connected at this point.
                Assert.True(System.Threading.Tasks.Task.Run(() => listener.StopListening()).Wait(5000), "StopListening hung");
            }

            // The listener is started again on the same port.
            listener.StartListening();
            try
            {
                using (TcpClient again = Connect(listener.portNum))
                {
                    again.GetStream().Write(new byte[] { 2 }, 0, 1);
                    Assert.Equal(new byte[] { 2 }, Take(received));
                }
            }
            finally
            {
                listener.StopListening();
            }
        }
    }
}
