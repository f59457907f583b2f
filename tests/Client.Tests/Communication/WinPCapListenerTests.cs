using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Integral.Communication;
using Xunit;

namespace Client.Tests.Communication
{
    public class WinPCapListenerTests
    {
        [Fact]
        public void CapturedPayloadsBetweenTheHosts_ArriveAsPortEvents()
        {
            var received = new BlockingCollection<byte[]>();
            int port;
            // A UDP port is bound only to get a free port number; nothing listens on it, and the
            // capture sees the datagrams anyway.
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;

            var listener = new WinPCapListener
            {
                SourceHost = "127.0.0.1",
                DestinationHost = "127.0.0.1",
                DestinationPort = port,
                PacketReadTimeout = 200,
            };
            listener.PortEvent += (s, e) => received.Add(e.bytes);
            listener.StartListening();
            try
            {
                using (var sender = new UdpClient())
                {
                    byte[] got = null;
                    // Opening the capture devices can take seconds while other tests run.
                    for (int i = 0; i < 80 && got == null; i++)
                    {
                        sender.Send(new byte[] { 7, 8, 9 }, 3, new IPEndPoint(IPAddress.Loopback, port));
                        received.TryTake(out got, 250);
                    }
                    Assert.Equal(new byte[] { 7, 8, 9 }, got);
                }
            }
            finally
            {
                listener.StopListening();
            }
        }
    }
}
