using Integral.ErrorHandler;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a data source, which enumerates <see cref="DataChannel">Data channels</see> from data transactions matching each configured <see cref="DataChannel">data channel's</see> configuration.
    /// <para>A <see cref="DataChannel">data channel</see> might represent something like a series of transactions from an external physical device like a point-of-sale cash register or a verbatum string data channel from a POSSIBLE external device.
    /// Data sources are named by the user and are uniquely identified by their name, which is case sensitive and potentially case preserving. In other words, two <see cref="IDataSource">data sources</see> named "TI" and "Ti" will be distinct. 
    /// It is a configuration matter whether this is desirable or not for the integrations in the same family). Data sources are associated with a specific system instance and are not shared across multiple DVR systems like capture 
    /// cards are.</para>
    /// 
    /// <para>A <see cref="DataTransaction">data transaction</see> hosted in a DataSource contains record of data created by some event, typically originating from an external device
    /// to which a <see cref="DataChannel">data eventLayerNumber</see>'s configuration matched and which a particular <see cref="DataChannel">data channel</see> 
    /// matched precisely, indicating that that data matched this particular <see cref="DataChannel">data channel's</see> configuration.</para>  
    /// 
    /// </summary>
    public interface IDataSource : ISource
    {

        /// <summary>
        /// Gets the collection of individual <see cref="IDataChannelType">data channel types</see> in this <see cref="IDataSource">data source</see>, such as "POS" and "ATM."
        /// </summary>
        /// <remarks>
        /// The <see cref="IDataChannelType">types</see> returned from the <see cref="DataChannelTypes"/> property enumeration can be used to configure additional 
        /// <see cref="IDataChannelType">data channel types</see>.   
        /// Specific data sources may require additional customization to properly manage additional data channel types. Use appropriate feedback as necessary.
        /// </remarks>
        DataChannelTypeCollection DataChannelTypes { get; }
    }
}
