using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// A DataPoint data channel found by a search: the transaction items of its channel between
    /// TimeStart and TimeEnd, played from a <see cref="DataSampleProvider"/>. SampleCount is the
    /// number of transactions the search found.
    /// </summary>
    [Serializable]
    internal sealed class DataPointSeekableDataChannel : SeekableDataChannel
    {
        internal DataPointSeekableDataChannel(DataPointDataChannel channel)
            : base(channel)
        {
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            DataPointDataChannel channel = (DataPointDataChannel)Parent;
            DataPointSource source = (DataPointSource)channel.Source;
            DataSampleProvider provider = new DataSampleProvider();
            provider.SetSampleData(Name, source.Connection.GetTransactionItemsByDate(channel, TimeStart, TimeEnd, int.MaxValue));
            return provider;
        }
    }
}
