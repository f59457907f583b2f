using System;
using System.Data;
using System.Linq;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // A DigitalSENTRY system taken as connected, at this machine, with no SQL Server or recorder
    // behind it.
    internal sealed class ConnectedDSSystem : DSSystem
    {
        public ConnectedDSSystem()
            : base("127.0.0.1", 18772, "user", "password")
        {
            // Set directly, so the services go on as with a live connection.
            ConnectionStatus = ObraNia.Sources.ConnectionState.Connected;
        }
    }

    // The motion service over a camera row given by the test instead of the database's.
    internal sealed class RowMotionService : RViewMotionConfigurationService
    {
        private readonly DataRow _row;

        public RowMotionService(DSSystem system, RViewCamera camera, DataRow row)
            : base(system, camera)
        {
            _row = row;
        }

        protected override DataRow GetSettings()
        {
            // Replaces the database read, so Read and Save work on the test's row.
            return _row;
        }
    }

    public class RViewSystemTests
    {
        static DataRow CameraRow(string mask)
        {
            var table = new DataTable();
            foreach (var name in new[] { "CameraId", "ImageMask", "MotionAreaChange", "MotionSensitivityChange", "PreMotion", "PostMotion",
                "RefCount", "RepeatMotionFramesToAlarm", "RepeatNonMotionFramesToReset", "RepeatMotionFramesForMotion",
                "RepeatNonMotionFramesForNonMotion", "CachedPreAlarmTime" })
            {
                // Only ImageMask is text; the rest are ints in the order of the values added
                // below.
                table.Columns.Add(name, name == "ImageMask" ? typeof(string) : typeof(int));
            }
            // Each field gets a distinct value, so a swapped mapping shows in the asserts.
            return table.Rows.Add(7, mask, 12, 34, 5, 6, 3, 4, 8, 2, 9, 30);
        }

        [Fact]
        public void MotionConfigurationIsReadFromTheCameraRow()
        {
            // Ones at both ends, so a trimmed or shifted mask would not compare equal.
            string mask = "1" + new string('0', 21) + new string('0', 21) + "1";
            var service = new RowMotionService(new ConnectedDSSystem(), new RViewCamera { IsIpCamera = true }, CameraRow(mask));

            var config = (RViewMotionConfiguration)service.Read();
            var motionMask = (RViewMotionMask)config.MotionMasks[0];

            Assert.Equal(mask, motionMask.MotionMask);
            Assert.Equal(12, motionMask.Threshold);
            Assert.Equal(34, motionMask.Sensitivity);
            Assert.Equal(5, motionMask.PreAlarmSeconds);
            Assert.Equal(6, motionMask.PostAlarmSeconds);
            Assert.Equal(new[] { 3, 4, 8, 2, 9 }, new int[] { config.ReferenceCount, config.AlarmMotionFrames, config.AlarmResetFrames, config.PreAlarmFrames, config.PostAlarmFrames });
            // The cached pre-alarm time comes back as a decimal.
            Assert.Equal(30m, config.MaxPreAlarmSeconds);
        }

        [Fact]
        public void SavedMotionConfigurationGoesIntoTheCameraRowAndFailsWithoutTheDatabase()
        {
            var row = CameraRow(new string('0', 23));
            var service = new RowMotionService(new ConnectedDSSystem(), new RViewCamera(), row);
            var mask = new RViewMotionMask(new string('1', 23), false) { Threshold = 50, Sensitivity = 60, PreAlarmSeconds = 1, PostAlarmSeconds = 2 };
            var config = new RViewMotionConfiguration(mask) { ReferenceCount = 11, AlarmMotionFrames = 12, AlarmResetFrames = 13, PreAlarmFrames = 14, PostAlarmFrames = 15 };

            // With no database, Save returns false, but only after writing into the row.
            Assert.False(service.Save(config));

            // The row holds the new values even though the save failed.
            Assert.Equal(new string('1', 23), row["ImageMask"]);
            Assert.Equal(new[] { 50, 60, 1, 2, 11, 12, 13, 14, 15 }, new[] { "MotionAreaChange", "MotionSensitivityChange", "PreMotion", "PostMotion",
                "RefCount", "RepeatMotionFramesToAlarm", "RepeatNonMotionFramesToReset", "RepeatMotionFramesForMotion", "RepeatNonMotionFramesForNonMotion" }
                .Select(c => Convert.ToInt32(row[c])).ToArray());
        }

        [Fact]
        public void ConfigurationIsNeitherReadNorSavedWithoutAConnectedSystemOrAnRViewMask()
        {
            var camera = new RViewCamera();
            var disconnected = new DSSystem("127.0.0.1", 18772, "user", "password");

            // A system never connected gives no configuration to read or save.
            Assert.Null(new RViewMotionConfigurationService(disconnected, camera).Read());
            Assert.Null(new RViewCameraConfigurationService(disconnected, camera).Read());
            Assert.False(new RViewCameraConfigurationService(disconnected, camera).Save(new RViewCameraConfiguration()));
            // A plain Mask, not an RViewMotionMask, is refused even on a connected system.
            Assert.False(new RowMotionService(new ConnectedDSSystem(), camera, CameraRow("")).Save(new RViewMotionConfiguration(new Mask())));
        }

        // The bandwidth settings 012's ConnectionManager hands to a system: in remote mode with
        // restricted streams, a remote recorder lets only as many cameras open as the system allows.
        [Fact]
        public void ARemoteRecorderOpensNoMoreCamerasThanItsSystemAllows()
        {
            var system = new DVXSystem("10.1.2.3", 18790, "user", "password");
            // A DVX system's recorder reports itself as remote.
            var recorder = (IRemoteSource)system.Recorders[0];
            var camera = new TestCamera(null, "Cam", 1, DateTime.MinValue, DateTime.MinValue);
            Assert.True(recorder.IsRemoteSource);

            IRemoteSystem remote = system;
            remote.RemoteModeEnabled = true;
            remote.RestrictCameraStreams = true;
            remote.MaxCameraStreams = 2;

            Assert.True(recorder.AllowRemoteStream(camera));
            Assert.True(recorder.AllowRemoteStream(camera));
            // With at most 2 streams the third request is refused, and the count stays at 2.
            Assert.False(recorder.AllowRemoteStream(camera));
            Assert.Equal(2, remote.ActiveCameraStreams);

            // Giving one back frees a slot for the next request.
            recorder.DecrementRemoteStream();
            Assert.True(recorder.AllowRemoteStream(camera));

            remote.RemoteModeEnabled = false;
            // With remote mode off any stream is allowed and the count is not raised.
            Assert.True(recorder.AllowRemoteStream(camera));
            Assert.Equal(2, remote.ActiveCameraStreams);
        }

        [Fact]
        public void ADvxSystemHasOneRecorderAtItsOwnAddressAndPort()
        {
            var system = new DVXSystem("127.0.0.1", 18790, "user", "password");

            var recorder = Assert.IsType<RViewSource>(Assert.Single(system.Recorders));

            Assert.Equal("127.0.0.1", recorder.IPAddress);
            Assert.Equal(18790, recorder.Port);
            Assert.Equal(system.Name, recorder.Name);
            Assert.Same(system, recorder.DVRSystem);
        }

        // RViewConnection.GetCameras leaves a camera the recorder reports as other than detected
        // without a name; 012's manual recording still keeps such cameras in a set.
        [Fact]
        public void ACameraWithoutANameCanBeKeptInASet()
        {
            var camera = new RViewCamera { Number = 3 };

            // A set hashes and compares the camera, which must work with no name.
            Assert.Contains(camera, new System.Collections.Generic.HashSet<ICamera> { camera });
        }
    }
}
