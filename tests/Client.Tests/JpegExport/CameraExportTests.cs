using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JpegExportAPI;
using JpegExportAPI.Tcp;
using Xunit;

namespace Client.Tests.JpegExport
{
    // The service port is fixed by the code (Utils.JPEG_SOCKET, 31337); the listener sits on 127.0.0.1 there.
    // The tests of this class run one after another, so only one of them holds the port at a time.
    public class CameraExportTests
    {
        /// <summary>
        /// The seventeen arguments go in this order; the read-back test lists them by property
        /// name, which pins each argument to its property.
        /// </summary>
        private static ExtractionInfo MakeInfo(string alarmIds = "")
        {
            return new ExtractionInfo("12", "3", "50", "640", "480", "api", "secret", "ftp://127.0.0.1/alarms", @"C:\jpeg", bool.TrueString,
                alarmIds, "2024-03-05T14:06:09", "2024-03-05T14:07:09", "127.0.0.1", "18772", "ftpuser", "ftppass");
        }

        // Accepts the given number of connections on 127.0.0.1 and returns what each sent, split into its fields.
        private static Task<List<string[]>> Listen(int requests)
        {
            // Start runs on the calling thread, so the port is bound before Listen returns and
            // before the call under test connects; started inside the task, the first connection
            // could find nothing listening.
            var listener = new TcpListener(IPAddress.Loopback, Utils.JPEG_SOCKET);
            listener.Start();
            return Task.Run(() =>
            {
                var received = new List<string[]>();
                try
                {
                    for (int i = 0; i < requests; i++)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                        {
                            // ReadToEnd returns only once the sender closes, so each connection
                            // carries exactly one request.
                            received.Add(reader.ReadToEnd().Split(Utils.JPEG_TCP_PARAMS_DELIMIT, StringSplitOptions.None));
                        }
                    }
                }
                finally
                {
                    // Stopping in finally frees the fixed port for the next test even if accepting
                    // throws.
                    listener.Stop();
                }
                return received;
            });
        }

        private static List<string[]> Wait(Task<List<string[]>> listening)
        {
            // A bounded wait fails the test instead of hanging it; a fault in the listener comes
            // out of Wait as an exception.
            Assert.True(listening.Wait(TimeSpan.FromSeconds(20)), "the requests did not arrive");
            return listening.Result;
        }

        [Fact]
        public void StartJpegExportTcp_SendsTheExportRequestWhichReadsBack()
        {
            var alarmIds = new Dictionary<string, List<string>> { { "7", new List<string> { "101", "102" } } };
            var export = new CameraExport(MakeInfo(Utils.SerializeAlarmIds(alarmIds)));
            var reported = new List<bool>();
            var done = new ManualResetEventSlim();
            export.ConnInfoAvailTcp += (obj, success, info) => { Assert.Same(export, obj); reported.Add(success); done.Set(); };

            var listening = Listen(1);
            export.StartJpegExportTcp();
            string[] fields = Wait(listening)[0];

            // A start request is two fields: the function number and the serialized
            // ExtractionInfo.
            Assert.Equal(2, fields.Length);
            Assert.Equal(((int)Invokeable.Functions.START_JPEG_EXPORT).ToString(), fields[0]);
            ExtractionInfo back = Utils.DeserializeExtractionInfo(fields[1]);
            // AlarmIds is left out here and checked through its own deserialization below, since
            // it holds a serialized dictionary.
            Assert.Equal(new[] { "12", "3", "50", "640", "480", "api", "secret", "ftp://127.0.0.1/alarms", @"C:\jpeg", "True",
                                 "2024-03-05T14:06:09", "2024-03-05T14:07:09", "127.0.0.1", "18772", "ftpuser", "ftppass" },
                new[] { back.Site, back.CameraNumber, back.Quality, back.Width, back.Height, back.Username, back.Password, back.FtpUrl, back.SavePath, back.UseFtp,
                        back.PreAlarmStart, back.PreAlarmEnd, back.IpAddress, back.DvrPort, back.FtpUsername, back.FtpPassword });
            Assert.Equal(alarmIds["7"], Utils.DeserializeAlarmIds(back.AlarmIds)["7"]);

            // The event may fire after the listener already has the request, so it gets its own
            // wait.
            Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal(new[] { true }, reported);
        }

        [Theory]
        [InlineData("note", Invokeable.Functions.ADD_TEXT_MESSAGE, "Door left open")]
        [InlineData("real", Invokeable.Functions.REAL_ALARM_TEXT_MESSAGE, "Alarm Type: Real Alarm")]
        [InlineData("false", Invokeable.Functions.FALSE_ALARM_TEXT_MESSAGE, "Alarm Type: False Alarm")]
        [InlineData("stop", Invokeable.Functions.STOP_JPEG_EXPORT_LIVE, null)]
        public void EachCall_SendsItsFunctionNumber(string call, Invokeable.Functions expected, string text)
        {
            var export = new CameraExport(MakeInfo());
            // Listening first, for the same reason as in Listen: the call connects straight away.
            var listening = Listen(1);

            switch (call)
            {
                case "note": export.AddTextMessage(text); break;
                case "real": export.AddTextMessage(true, text); break;
                case "false": export.AddTextMessage(false, text); break;
                case "stop": export.StopJpegExportLive(); break;
            }

            string[] fields = Wait(listening)[0];
            Assert.Equal(((int)expected).ToString(), fields[0]);
            // Every request carries the serialized info, shown by the camera number coming back as
            // "3".
            Assert.Equal("3", Utils.DeserializeExtractionInfo(fields[1]).CameraNumber);
            // The three text messages add a third field with the text; the stop request has none.
            Assert.Equal(text == null ? 2 : 3, fields.Length);
            if (text != null)
                Assert.Equal(text, fields[2]);
        }

        [Fact]
        public void Requests_GoOutInTheOrderMade()
        {
            var export = new CameraExport(MakeInfo());
            var listening = Listen(3);

            export.AddTextMessage(true, "first");
            export.StartJpegExportTcp();
            export.StopJpegExportLive();

            var codes = Wait(listening).ConvertAll(f => f[0]);
            // The listener accepts one connection at a time, so the list is in arrival order: 3 is
            // the real alarm text, 0 the start and 6 the stop.
            Assert.Equal(new[] { "3", "0", "6" }, codes);
        }

        [Fact]
        public void UnreachableService_IsReportedAsFailure()
        {
            var export = new CameraExport(MakeInfo());
            bool? result = null;
            string reason = null;
            var done = new ManualResetEventSlim();
            export.ConnInfoAvailTcp += (obj, success, info) => { result = success; reason = info; done.Set(); };

            // No listener on 127.0.0.1:31337
            export.StartJpegExportTcp();

            // Failure comes through the same event as success, with success false and a reason
            // that is not empty.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.False(result);
            Assert.False(string.IsNullOrEmpty(reason));
        }
    }
}
