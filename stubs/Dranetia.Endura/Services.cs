// Stands in for the Endura vendor's web-service proxies (namespaces Dranetia.Endura.Services.*):
// the user-and-role, device-registry, video-output and positioning-control services, with the data
// types 018 fills and reads. Nothing is sent: each service call throws the "not reachable"
// WebException (see Dranetia.Endura.NotReachable). The enum values are this stand-in's own.
using System.Collections;
using System.Drawing;

namespace Dranetia.Endura.Services.UserAndRole
{
    public class UserAndRole
    {
        readonly string _address;

        public UserAndRole(string address)
        {
            _address = address;
        }

        /// <summary>Gives the login id, positive when the credentials are accepted.</summary>
        public int user_login(string username, string password)
        {
            throw NotReachable.Device(_address);
        }
    }
}

namespace Dranetia.Endura.Services.DeviceRegistry
{
    public class DeviceRegistry
    {
        public DeviceRegistry(string address)
        {
            Address = address;
            udnTable = new Hashtable();
        }

        public string Address { get; private set; }

        /// <summary>
        /// The known devices by UDN; each device's attributes (type, friendlyName, CameraNumber,
        /// CameraType, ...) are a Hashtable. Filled by InitDevices.
        /// </summary>
        public Hashtable udnTable { get; private set; }

        public void InitDevices()
        {
            throw NotReachable.Device(Address);
        }

        public void GetDevices(UpnpDvcQuery query, string filter, ref Page page)
        {
            throw NotReachable.Device(Address);
        }

        public Page GetPage(PageReq request)
        {
            throw NotReachable.Device(Address);
        }

        public int GetChannelNumber(string udn)
        {
            throw NotReachable.Device(Address);
        }
    }

    public class UpnpDvcQuery
    {
        public int queryFlags { get; set; }
        public bool queryFlagsSpecified { get; set; }
        public string stateDeltaSeqNum { get; set; }
        public UpnpStates upnpStates { get; set; }
        public DvcTypeQueryStrs dvcTypeQueryStrs { get; set; }
    }

    public class UpnpStates
    {
        public int upnpState { get; set; }
        public bool upnpStateSpecified { get; set; }
    }

    public class DvcTypeQueryStrs
    {
        public DvcTypeItem item { get; set; }
    }

    public class DvcTypeItem
    {
        public string str { get; set; }
    }

    public class Page
    {
        public Item[] item { get; set; }
        public PageResp pageResp { get; set; }
    }

    public class Item
    {
        public string udn { get; set; }
    }

    public class PageReq
    {
        public string queryId { get; set; }
        public string next { get; set; }
    }

    public class PageResp
    {
        public string queryId { get; set; }
        public string next { get; set; }
    }
}

namespace Dranetia.Endura.Services.VideoOutput
{
    /// <summary>A video stream of a camera or recording: its format, size and session.</summary>
    public class StreamParameters
    {
        public Compatability compatability { get; set; }
        public VideoQuality videoQuality { get; set; }
        public StreamSession streamSession { get; set; }

        public string Format
        {
            get { return videoQuality == null ? null : videoQuality.format; }
        }

        /// <summary>The compatibility resolution where there is one, else the custom size.</summary>
        public Size Resolution
        {
            get
            {
                if (compatability != null && compatability.resolution != null)
                    return new Size((int)compatability.resolution.width, (int)compatability.resolution.height);
                return videoQuality == null ? Size.Empty : new Size((int)videoQuality.customResWidth, (int)videoQuality.customResHeight);
            }
        }
    }

    public class Compatability
    {
        public Resolution resolution { get; set; }
    }

    public class Resolution
    {
        public uint width { get; set; }
        public uint height { get; set; }
    }

    public class VideoQuality
    {
        public string format { get; set; }
        public uint customResWidth { get; set; }
        public uint customResHeight { get; set; }
        public decimal framerate { get; set; }
    }

    public class StreamSession
    {
        public string transportURL { get; set; }
        public int iFrameOnly { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
    }

    /// <summary>The streams a query or search found; its entries are StreamParameters.</summary>
    public class StreamCatalog
    {
        public object[] entries { get; set; }
    }

    public class StreamQuery
    {
        public SelectableString eventURN { get; set; }
        public SelectableString startTime { get; set; }
        public SelectableString endTime { get; set; }
        public SelectableString sourceURI { get; set; }
    }

    public class SelectableString
    {
        public string Value { get; set; }
    }
}

namespace Dranetia.Endura.Services.PositioningControl
{
    /// <summary>
    /// A velocity, or a position, in the device's units: rotation (x pan, y tilt) and translation.
    /// </summary>
    public class Velocity
    {
        public Xyz rotation { get; set; }
        public Xyz translation { get; set; }
    }

    /// <summary>An axis value counts only when its Specified flag is set.</summary>
    public class Xyz
    {
        public int x { get; set; }
        public bool xSpecified { get; set; }
        public int y { get; set; }
        public bool ySpecified { get; set; }
    }

    public class VelocityLimits
    {
        public Xyzlimits rotation { get; set; }
    }

    public class AxisLimits
    {
        public Xyzlimits rotation { get; set; }
    }

    public class Xyzlimits
    {
        public int? xMax { get; set; }
        public bool xMaxSpecified { get; set; }
        public int? yMax { get; set; }
        public bool yMaxSpecified { get; set; }
    }

    public enum Zoom { Stop, ZoomIn, ZoomOut }

    public enum Focus { Stop, Near, Far }

    public enum Iris { Stop, Open, Close }
}
