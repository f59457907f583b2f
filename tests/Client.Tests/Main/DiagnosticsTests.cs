using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Integral.Common.Persistence;
using ObraNia.Sources;
using Syraro.ConnectionMgmt.Tasks.Diagnostics;
using Xunit;

namespace Client.Tests.Main
{
    // The diagnostics' query (DiagnosticThread.ManualQuery): which systems are asked, and what a
    // system's answers say about it. The service utility listens on the system's address, port
    // 17772; the systems here stand on this machine's loopback addresses.
    public class DiagnosticsTests
    {
        private static IntegralSystem System(string name, string ip, SystemType type, ConnectionState state)
        {
            return new IntegralSystem(name, ip) { SystemType = type, ConnectionState = state };
        }

        [Fact]
        public void OnlyUnconnectedServersAreAskedAndTheFirstCheckThatFailsIsTold()
        {
            var answering = System("Answering", "127.0.0.1", SystemType.DataVault, ConnectionState.Unreachable);
            var silent = System("Silent", "127.0.0.2", SystemType.Supervisor, ConnectionState.Disconnected);
            var systems = new SystemsToDiagnose(new IIntegralSystem[]
            {
                answering,
                silent,
                answering,
                System("Connected", "127.0.0.3", SystemType.DataVault, ConnectionState.Connected),
                System("Recorder", "127.0.0.4", SystemType.DigitalSENTRY, ConnectionState.Disconnected),
            });
            Assert.Equal(new IIntegralSystem[] { answering, silent }, systems);

            var results = new List<QueryStatus>();
            var done = new CountdownEvent(2);
            DiagnosticThread.ManualQueryCompleteHandler handler = (sender, status) => { lock (results) results.Add(status); done.Signal(); };

            using (var utility = new UdpClient(new IPEndPoint(IPAddress.Loopback, 17772)))
            {
                // The service utility's liveness answer.
                var responder = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            IPEndPoint from = null;
                            if (Encoding.UTF8.GetString(utility.Receive(ref from)) == "PING")
                                utility.Send(Encoding.ASCII.GetBytes("REPLY"), 5, from);
                        }
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true };
                responder.Start();

                DiagnosticThread.Instance.ManualQueryComplete += handler;
                try
                {
                    DiagnosticThread.Instance.ManualQuery(systems);
                    Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
                }
                finally
                {
                    DiagnosticThread.Instance.ManualQueryComplete -= handler;
                }
            }

            QueryStatus silentStatus = results.Find(s => s.System == silent);
            Assert.True(silentStatus.IsManualQuery);
            Assert.Equal(QueryStatus.Status.Unknown, silentStatus.InfoStatus);
            Assert.StartsWith(Syraro.Properties.Resources.Diagnostic_UdpPingFailed, silentStatus.Info);

            // It answers the liveness check; no service utility endpoint is configured here, so
            // the proxy is where it stops.
            QueryStatus answeringStatus = results.Find(s => s.System == answering);
            Assert.StartsWith(Syraro.Properties.Resources.Diagnostic_ProxyFailed, answeringStatus.Info);
            // A check that stops with an error leaves the status Unknown, which does not mark the
            // system unreachable.
            Assert.False(answering.IsUnreachable);
        }
    }
}
