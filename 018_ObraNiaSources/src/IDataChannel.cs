using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a channel of data produced by a data source.
    /// Specific data sources (such as readers, ice boxes, or DVR systems) 
    /// provide specific instances of data channels.
    /// </summary>
    public interface IDataChannel : IStream, IServiceProvider, IEquatable<IDataChannel>
    {
        /// <summary>
        /// Gets the type of this data channel.  
        /// Typically, data sources expose a common abstraction of several instances of the same type of device 
        /// by exposing only one data channel type to represent several actual devices.
        /// </summary>
        IDataChannelType ChannelType { get; }
    }
}
