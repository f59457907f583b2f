// Stands in for the Endura vendor's stream library (namespace Dranetia.Endura.Stream): the video
// connection (query, search, RTP stream control), the PTZ connection of a camera, and a recorded
// stream with its time range. Nothing is sent: data calls throw the "not reachable" WebException
// (see Dranetia.Endura.NotReachable), stream-control calls answer -1 (failed).
using System;
using System.Collections.Generic;
using Dranetia.Endura.Services.DeviceRegistry;
using Dranetia.Endura.Services.PositioningControl;
using Dranetia.Endura.Services.VideoOutput;

namespace Dranetia.Endura.Stream
{
    public class DranetiaEnduraVideoConnection
    {
        const int Failed = -1;
        readonly DeviceRegistry _registry;

        /// <summary>A connection to the live video of the device <paramref name="udn"/>.</summary>
        public DranetiaEnduraVideoConnection(string udn, DeviceRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>A connection to a recorded stream.</summary>
        public DranetiaEnduraVideoConnection(StreamParameters stream, DeviceRegistry registry)
        {
            _registry = registry;
        }

        public StreamCatalog Query()
        {
            throw NotReachable.Device(_registry.Address);
        }

        public StreamCatalog Search(StreamQuery query)
        {
            throw NotReachable.Device(_registry.Address);
        }

        /// <summary>Asks the device to send the stream over RTP to ip:port; 0 when it does.</summary>
        public int ConnectStream(ref StreamParameters stream, string ip, int port, bool iFrameOnly)
        {
            return Failed;
        }

        public int PlayStream(double rate, int blockSize, ref int trackId)
        {
            return Failed;
        }

        public int PauseStream()
        {
            return Failed;
        }

        public int SeekStream(long position, ref long newTime)
        {
            return Failed;
        }

        public int DisconnectStream()
        {
            return Failed;
        }
    }

    public class DranetiaEnduraPTZConnection
    {
        readonly string _address;

        public DranetiaEnduraPTZConnection(string udn, DeviceRegistry registry)
        {
            _address = registry.Address;
        }

        public DranetiaEnduraPTZConnection(StreamParameters stream, DeviceRegistry registry)
        {
            _address = registry.Address;
        }

        Exception Unreachable() { return NotReachable.Device(_address); }

        public void SetVelocity(Velocity velocity) { throw Unreachable(); }
        public void Zoom(Zoom zoom) { throw Unreachable(); }
        public void Focus(Focus focus) { throw Unreachable(); }
        public void Iris(Iris iris) { throw Unreachable(); }
        public void CallPreset(int preset) { throw Unreachable(); }
        public void SetPreset(int preset) { throw Unreachable(); }
        public void SetPattern(int pattern, bool start) { throw Unreachable(); }
        public void CallPattern(int pattern, bool start) { throw Unreachable(); }
        public void DeletePattern(int pattern) { throw Unreachable(); }
        public void AuxOn(int aux) { throw Unreachable(); }
        public void AuxOff(int aux) { throw Unreachable(); }
        public Velocity GetPosition() { throw Unreachable(); }
        public AxisLimits GetPositionLimits() { throw Unreachable(); }
        public Velocity GetVelocity() { throw Unreachable(); }
        public VelocityLimits GetVelocityLimits() { throw Unreachable(); }
        public void InitializePosition(Velocity position) { throw Unreachable(); }
        public void SetPosition(Velocity position) { throw Unreachable(); }
        public void SetPositionLimits(AxisLimits limits) { throw Unreachable(); }
        public void SetVelocityLimits(VelocityLimits limits) { throw Unreachable(); }
        public void ViewObject(Velocity position, uint radius) { throw Unreachable(); }
        public void AutoFocus(bool on) { throw Unreachable(); }
        public void AutoIris(bool on) { throw Unreachable(); }
        public uint GetMag() { throw Unreachable(); }
        public uint GetMaxMag() { throw Unreachable(); }
        public uint GetMaxAOV() { throw Unreachable(); }
        public uint GetMaxDigitalMag() { throw Unreachable(); }
        public uint GetMaxOpticalMag() { throw Unreachable(); }
        public void SetMag(uint magnification) { throw Unreachable(); }
        public void SetMaxMag(uint magnification) { throw Unreachable(); }
    }

    /// <summary>A recorded stream: its parameters and the time range its session covers.</summary>
    public class DranetiaEnduraStreamParameters
    {
        public DranetiaEnduraStreamParameters(StreamParameters stream)
        {
            StreamParams = stream;
            StartTime = DranetiaEnduraTime.Parse(stream.streamSession.startTime);
            EndTime = DranetiaEnduraTime.Parse(stream.streamSession.endTime);
        }

        public StreamParameters StreamParams { get; private set; }
        public DranetiaEnduraTime StartTime { get; private set; }
        public DranetiaEnduraTime EndTime { get; private set; }

        public TimeSpan Duration
        {
            get { return EndTime.Time - StartTime.Time; }
        }

        public bool Contains(DranetiaEnduraTime time)
        {
            return time >= StartTime && time <= EndTime;
        }

        /// <summary>The recorded streams of a search result: the entries with a session.</summary>
        public static DranetiaEnduraStreamParameters[] Convert(StreamCatalog catalog)
        {
            var result = new List<DranetiaEnduraStreamParameters>();
            if (catalog != null && catalog.entries != null)
            {
                foreach (object entry in catalog.entries)
                {
                    var stream = entry as StreamParameters;
                    if (stream != null && stream.streamSession != null)
                        result.Add(new DranetiaEnduraStreamParameters(stream));
                }
            }
            return result.ToArray();
        }
    }
}
