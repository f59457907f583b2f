using IntegralRVProviders;

namespace ObraNia.Sources.Integration.MultiStream
{
    /// <summary>
    /// Recorded video of a multi-stream camera from an RView search: one RView search provider
    /// per stream, each reading its stream's combined id from the search's connection.
    /// </summary>
    internal sealed class RVMultiStreamSearchSampleSampleProvider :
        MultiStreamSearchSampleProvider<CRVSearchVideoProviderClass>, IRVSearchVideoProvider
    {
        private int _connection;

        public RVMultiStreamSearchSampleSampleProvider(int totalStreams)
            : base(totalStreams)
        {
        }

        /// <summary>
        /// Keeps the search connection and the camera, then creates the stream providers.
        /// </summary>
        public void SetStreamInfo(int Connection, int StreamChannelNumber)
        {
            _connection = Connection;
            CameraId = StreamChannelNumber;

            Initialize();
        }

        protected override void InitializeProvider(CRVSearchVideoProviderClass provider, int streamId)
        {
            provider.SetStreamInfo(_connection, ToCombinedId(CameraId, streamId));
        }
    }
}
