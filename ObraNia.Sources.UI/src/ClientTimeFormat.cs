using System.Runtime.Serialization;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Which clock times are shown in: the client's, GMT, or the recorder's (the three choices of
    /// the settings form), or both clocks on the video overlay. Callers spell the same choice
    /// under several names; those are aliases of one value. Only the first name of each value is
    /// written to the cache, so a saved choice reads back whichever name is used.
    /// </summary>
    [DataContract(Name = "ClientTimeFormat", Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    public enum ClientTimeFormat
    {
        [EnumMember]
        Local = 0,
        LocalTime = Local,
        WindowsTime = Local,
        Client = Local,

        [EnumMember]
        GMT = 1,
        Gmt = GMT,
        GmtTime = GMT,
        UTC = GMT,
        UniversalTime = GMT,

        [EnumMember]
        ServerTime = 2,
        LocalServerTime = ServerTime,
        Recorder = ServerTime,
        Source = ServerTime,

        [EnumMember]
        Both = 3,

        /// <summary>
        /// Overlay date and time styles the general settings tab switches on.
        /// </summary>
        [EnumMember]
        FourDigitYear = 4,
        [EnumMember]
        TwelveHr = 5,
        [EnumMember]
        TwentyFourHr = 6,
    }
}
