using System.Collections.Generic;
using Dranetia.Endura.Services.PositioningControl;
using DSGraphSupport;
using ObraNia.Sources;
using ObraNia.Sources.Integration.Dranetia.DranetiaEndura;
using Xunit;

namespace Client.Tests.Sources
{
    public class PtzControlTests
    {
        /// <summary>The graph's PTZ interface as the controls drive it: it records each call.</summary>
        class GraphPtz : IIntegralPTZ
        {
            /// <summary>
            /// Calls are kept as text, so order and arguments are compared in one assert.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// The values the getters return; a preset call writes them back.
            /// </summary>
            public int Pan = 11, Tilt = 22, Zoom = 33;

            public DSGSReturnCodes SendPTZCommand(int lStreamID, int nCommand, int nSpeed)
            {
                // Command codes are written in hex exactly as sent.
                Calls.Add(string.Format("send {0} 0x{1:X} {2}", lStreamID, nCommand, nSpeed));
                return DSGSReturnCodes.DSGSNoError;
            }
            public int get_Tilt(int lStreamID) { return Tilt; }
            public void set_Tilt(int lStreamID, int pVal) { Calls.Add("tilt " + pVal); }
            public int get_Zoom(int lStreamID) { return Zoom; }
            public void set_Zoom(int lStreamID, int pVal) { Calls.Add("zoom " + pVal); }
            public int get_Pan(int lStreamID) { return Pan; }
            public void set_Pan(int lStreamID, int pVal) { Calls.Add("pan " + pVal); }
        }

        /// <summary>The camera's own control that the digital controls hand presets to.</summary>
        class CameraPtz : PTZControlIPIX
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Made with no graph; only the overridden preset methods are used.
            /// </summary>
            public CameraPtz() : base(0, null) { }
            public override int PresetCall(int PresetNumber, int cameraID, int hWnd)
            {
                Calls.Add(string.Format("call {0} {1} {2}", PresetNumber, cameraID, hWnd));
                return 0;
            }
            public override int PresetSet(int PresetNumber, int pan, int tilt, int zoom, int cameraID)
            {
                Calls.Add(string.Format("set {0} {1} {2} {3} {4}", PresetNumber, pan, tilt, zoom, cameraID));
                return 0;
            }
        }

        [Fact]
        public void MovesBecomeOneGraphCommandWithTheFasterAxisSpeed()
        {
            var graph = new GraphPtz();
            var ptz = new PTZControlIPIX(7, graph);

            // A diagonal becomes one command at the faster axis speed: 30 and 70 give 70, 50 and
            // 20 give 50.
            ptz.MoveUpRight(30, 70);
            ptz.MoveDownLeft(50, 20);
            ptz.MoveLeft(40);
            // A zoom with no speed goes at 100, and a stop sends 0 at speed 0.
            ptz.ZoomIn();
            ptz.ZoomOutStop();
            Assert.Equal(-1, ptz.FocusNear());   // not supported: nothing is sent

            Assert.Equal(new[] { "send 7 0x9 70", "send 7 0x6 50", "send 7 0x2 40", "send 7 0x20 100", "send 7 0x0 0" }, graph.Calls);
        }

        [Fact]
        public void PresetCallTakesOneToTenAndWritesThePositionBack()
        {
            var graph = new GraphPtz();
            var ptz = new PTZControlIPIX(1, graph);

            // Presets 0 and 11 fall outside 1 to 10, give -1 and send nothing.
            Assert.Equal(-1, ptz.PresetCall(0));
            Assert.Equal(-1, ptz.PresetCall(11));
            Assert.Empty(graph.Calls);

            Assert.Equal(0, ptz.PresetCall(10));
            // The position is written back as pan, tilt then zoom, in that order.
            Assert.Equal(new[] { "pan 11", "tilt 22", "zoom 33" }, graph.Calls);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DewarpingControlsStoreTheViewOnTheCameraControl(bool dragonfly)
        {
            var graph = new GraphPtz { Pan = 5, Tilt = 6, Zoom = 7 };
            var camera = new CameraPtz();
            PTZControlIPIX ptz = dragonfly
                ? (PTZControlIPIX)new PtzControlDsDragonfly(2, graph, camera, 42, 99)
                : new PtzControlDsGrandeye(2, graph, camera, 42, 99);

            // PresetSet takes 0 here, reads the graph's current 5, 6 and 7, and stores them with
            // camera id 42; the call passes the id and 99.
            Assert.Equal(0, ptz.PresetSet(0));
            Assert.Equal(0, ptz.PresetCall(3));
            // 11 is refused, so nothing reaches the camera control.
            Assert.Equal(-1, ptz.PresetSet(11));
            Assert.Equal(new[] { "set 0 5 6 7 42", "call 3 42 99" }, camera.Calls);
        }

        /// <summary>A DX recorder's PTZ control with slow axes; it records each pan and tilt.</summary>
        class DXPtz : global::DXSharp.IPtzControl
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Maximum speed 4 makes a small percentage a fraction of one step.
            /// </summary>
            public int MaxPanSpeed { get { return 4; } }
            public int MaxTiltSpeed { get { return 4; } }
            public int MaxZoomSpeed { get { return 4; } }
            public int MaxFocusSpeed { get { return 4; } }
            public int MaxIrisSpeed { get { return 4; } }
            public int MaxPresetNumber { get { return 0; } }
            public int MaxPatternNumber { get { return 0; } }
            public void PanTilt(int pan, int tilt) { Calls.Add(pan + " " + tilt); }
            public void Zoom(int speed) { }
            public void Preset(int preset, bool set) { }
            public void PatternRecord(int pattern, bool start) { }
            public void Pattern(int pattern) { }
            public void Aux(int aux, bool on) { }
            public void Focus(int speed) { }
            public void Iris(int speed) { }
            public void Start() { }
            public void Stop() { }
        }

        class DXPtzSystem : Client.Tests.DXSharp.FrameDataTests.LiveSystem
        {
            public readonly DXPtz Ptz = new DXPtz();
            public override global::DXSharp.IPtzControl GetPtzControl(int channel) { return Ptz; }
        }

        // A slow move goes as fast to the left and down as to the right and up.
        [Fact]
        public void DXMovesAtASmallPercentageAreAsFastInEveryDirection()
        {
            var system = new DXPtzSystem();
            var ptz = new DXPtzControlBase(system, new global::DXSharp.DX4600.DX4600Channel(1, new global::DXSharp.DX4600.CameraInfo()));

            // 10 percent of 4 is 0.4; each direction must still move at a magnitude of 1, so
            // neither sign rounds to 0.
            ptz.MoveRight(10);
            ptz.MoveLeft(10);
            ptz.MoveDownLeft(10, 10);

            Assert.Equal(new[] { "1 0", "-1 0", "-1 -1" }, system.Ptz.Calls);
        }

        [Fact]
        public void EnduraPositionsKeepOnlyTheAxesTheDeviceSpecifies()
        {
            var velocity = new Velocity
            {
                rotation = new Xyz { x = 1400, xSpecified = true, y = 99 },
                translation = new Xyz { xSpecified = true, ySpecified = true }
            };
            EnduraPositionData data = velocity.ToEnduraPositionData();
            // Only specified axes become values: y is 99 but unspecified and gives null, while
            // specified but unset translation axes give 0.
            Assert.Equal(new int?[] { 1400, null, 0, 0 }, new[] { data.RotationX, data.RotationY, data.TranslationX, data.TranslationY });

            Velocity back = data.ToVelocity();
            Assert.True(back.rotation.xSpecified && !back.rotation.ySpecified && back.translation.xSpecified && back.translation.ySpecified);
            Assert.Equal(1400, back.rotation.x);
            // Data with no axes gives no translation at all rather than a zeroed one.
            Assert.Null(new EnduraPositionData().ToVelocity().translation);

            // yMax 4400 is not marked specified, so it is dropped like an unspecified velocity
            // axis.
            var limits = new VelocityLimits { rotation = new Xyzlimits { xMax = 14000, xMaxSpecified = true, yMax = 4400 } }.ToEnduraPositionDataLimits();
            Assert.Equal(new int?[] { 14000, null }, new[] { limits.RotationXMax, limits.RotationYMax });
            Xyzlimits axis = limits.ToAxisLimits().rotation;
            Assert.True(axis.xMaxSpecified && !axis.yMaxSpecified);
            Assert.Equal(14000, axis.xMax);
        }
    }
}
