using System.Linq;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents an interface on an <see cref="IAudioChannel"/> instance which can be assigned to an <see cref="ICamera"/> instance 
    /// for the purpose of recording audio from a microphone along with the corresponding video feed.
    /// </summary>
    public interface IAudioAssociation
    {
        /// <summary>
        /// The audio channel number on an external system corresponding to the IAudioChannel object. May be -1 if unknown.
        /// For data source types that do not have audio channel numbers these should all be assumed to be -1.
        /// </summary>
        int ChannelNumber { get; set; }

        /// <summary>
        /// The IP address of the external audio source, if any. This is frequently not the same IP address as the
        /// camera server which is running the Raw Audio protocol, but mapped into the system by means of the channel number.
        /// </summary>
        string IPAddress { get; set; }
    }
}
