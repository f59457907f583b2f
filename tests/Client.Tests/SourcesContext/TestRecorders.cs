using System;
using System.Collections.Generic;
using ObraNia.Sources;

namespace Client.Tests.SourcesContext
{
    // A DVR system whose connection state and recorders are set in the test.
    internal sealed class TestDvrSystem : DVRSystem
    {
        /// <summary>
        /// Returned by GetRecorders. Tests fill it after construction to choose the system's
        /// recorders.
        /// </summary>
        public readonly RecorderCollection Given = new RecorderCollection();

        /// <summary>
        /// The fixed port 18772 is what the expected names "address:18772" rely on.
        /// </summary>
        public TestDvrSystem(string address, ConnectionState state)
            : base("dvr", address, 18772, "user", "pw", SystemType.DigitalSENTRY)
        {
            // The state is set directly, without connecting.
            ConnectionStatus = state;
        }

        protected override RecorderCollection GetRecorders() { return Given; }

        /// <summary>
        /// Grants every right asked, so user rights play no part in these tests.
        /// </summary>
        internal override bool HasUserRight(UserRightList r) { return true; }
    }

    // A recorder in the state the test gives, with the streams the test adds (whatever its state)
    // and the analog outputs the test adds.
    internal sealed class TestRecorder : NetworkSource, IRecorder, IAnalog
    {
        private readonly ConnectionState _state;
        public readonly StreamCollection Given = new StreamCollection();

        public TestRecorder(IDVRSystem system, string name, string address, ConnectionState state)
            : base(name, address, 18772, "user", "pw")
        {
            DVRSystem = system;
            _state = state;
            // OpenCore answers with the given state, so opening here makes no connection yet
            // leaves the recorder in that state.
            Open();
        }

        protected override ConnectionState OpenCore() { return _state; }
        protected override void CloseCore() { }
        /// <summary>
        /// Both GetStreams and Streams give Given, so streams a test adds show up whatever the
        /// recorder's state.
        /// </summary>
        protected override StreamCollection GetStreams(StreamCollection oldStreams) { return Given; }
        public override StreamCollection Streams { get { return Given; } }

        public IDVRSystem DVRSystem { get; private set; }
        public SystemType DVRType { get { return SystemType.DigitalSENTRY; } }
        public List<IAnalogOutput> AnalogOutputs { get; } = new List<IAnalogOutput>();
        /// <summary>
        /// Follows the list, so adding an output is enough to make the recorder report analog
        /// outputs.
        /// </summary>
        public bool HasAnalogOutputs { get { return AnalogOutputs.Count > 0; } }

        // Not used by the context nodes.
        public byte[] EncryptedPassword { set { throw new NotSupportedException(); } }
        public bool GetRecorderTime(RecorderTimeType timetype, out DateTime dtRecorder) { throw new NotSupportedException(); }
        public TimeSpan RecorderLocalTimeBias { get { throw new NotSupportedException(); } }
        public int StartRecording(Guid guid, RecordCameraInfo CameraInfo) { throw new NotSupportedException(); }
        public int StopRecording(Guid guid) { throw new NotSupportedException(); }
        public void SendActivEyeFrameData(int cameraNumber, byte[] eyeFrameData) { throw new NotSupportedException(); }
        public void Update() { throw new NotSupportedException(); }
        /// <summary>
        /// Handlers are dropped; nothing raises this event.
        /// </summary>
        public event EventHandler ConnectNoCredential { add { } remove { } }
        public void InsertSampleExtraData(int CameraNum, Guid Handle, bool StartInsertion, int DisplayTime, SampleExtraDataType SampleExtraDataType, byte[] SampleExtraData) { throw new NotSupportedException(); }
        public IAudioAssociation GetAudioAssociation(int cameraNumber) { throw new NotSupportedException(); }
        public void SetAudioAssociation(int cameraNumber, IAudioAssociation audioAssoc) { throw new NotSupportedException(); }
        public int MaxSupportedCameras { get { throw new NotSupportedException(); } }
        public IList<SystemUser> ConnectedUsers { get { throw new NotSupportedException(); } }
        public string SystemAddress { get { throw new NotSupportedException(); } }
        public string SystemLocation { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public uint DVRVersion { get { throw new NotSupportedException(); } }
        public object CreateSearchProvider() { throw new NotSupportedException(); }
        public DateTime CurrentUtcTime { get { throw new NotSupportedException(); } }
        public DataChannelTypeCollection DataChannelTypes { get { throw new NotSupportedException(); } }
        public void SetOutput1x1(short board, short output, short input) { throw new NotSupportedException(); }
        public void SetMultiLayout(short board, short layout, object cams) { throw new NotSupportedException(); }
        public void SetMultiLayout(short board, short monitor, short layout, object cams) { throw new NotSupportedException(); }
        public List<bool> OutputValues { get { throw new NotSupportedException(); } }
    }

    internal sealed class TestAnalogOutput : IAnalogOutput
    {
        public TestAnalogOutput(int board, int output) { BoardNumber = board; OutputNumber = output; }
        public int BoardNumber { get; private set; }
        public int OutputNumber { get; private set; }
    }

    internal sealed class TestCamera : Camera
    {
        public TestCamera(ISource source, string name, int number) : base(source, name, number, 1) { }
        /// <summary>
        /// Always File, which the camera test checks in the Type tag.
        /// </summary>
        public override CameraSourceType CameraSourceType { get { return CameraSourceType.File; } }
        internal override object CreateProvider(RenderParameter parameter) { throw new NotSupportedException(); }
    }

    internal sealed class TestAudio : AudioChannel
    {
        public TestAudio(ISource source, string name, int number) : base(source, name, number) { }
        internal override object CreateProvider(RenderParameter parameter) { throw new NotSupportedException(); }
    }

    internal sealed class TestData : DataChannel
    {
        public TestData(ISource source, string name, int number) : base(source, name, number, null) { }
        internal override object CreateProvider(RenderParameter parameter) { throw new NotSupportedException(); }
    }
}
