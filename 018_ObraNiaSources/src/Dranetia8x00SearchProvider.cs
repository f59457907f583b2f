/*
 * Accepts only streams whose source is a Dranetia8x00Source, and on search wraps each
 * Dranetia8x00Camera among them as a seekable camera bound to OutputStreamsSource. The resulting
 * collection goes to the callback with a null error. The connection supplied at construction is
 * held until disposal.
 */
using System;
using Integral.ErrorHandler;

namespace ObraNia.Sources
{
    /// <summary>
    /// Search provider that only accepts streams from a Dranetia8x00Source and wraps their cameras as
    /// seekable cameras.
    /// </summary>
    internal sealed class Dranetia8x00SearchProvider : SearchProviderBase
    {
        private Dranetia8x00Connection _connection;
        private bool _needToEndSearch;

        #region constructor
        public Dranetia8x00SearchProvider(Dranetia8x00Connection connection)
        {
            // Rejecting null here lets OnSearch and Dispose treat a null _connection as already
            // disposed.
            if (connection == null)
                throw new ArgumentNullException("connection");

            _connection = connection;
            _needToEndSearch = true;
        }
        #endregion constructor


        protected override bool OnBeforeInputStreamAdded(IStream stream)
        {
            if (stream.Source is Dranetia8x00Source)
                return true;

            return false;
        }

        /// <summary>
        /// Returns false without invoking the callback once Dispose has cleared _connection; input
        /// streams that are not Dranetia8x00Camera are left out of the result.
        /// </summary>
        protected override bool OnSearch(Action<StreamCollection, Exception> callback)
        {
            if (_connection == null)
                return false;

            StreamCollection seekableCameras = new StreamCollection();
            foreach (ICamera camera in this.InputStreams.Cameras)
            {
                if (camera is Dranetia8x00Camera)
                    seekableCameras.Add(new Dranetia8x00SeekableCamera(camera as Dranetia8x00Camera, this.OutputStreamsSource));
            }

            // Creates a single search on the underlying connection, stops it, and then sets its
            // SearchTime to the provider's StartTime.
            var dxSearch = _connection.Connection.CreateSingleSearch();
            dxSearch.Stop();
            dxSearch.SearchTime = this.StartTime;

            // The callback runs synchronously, before true is returned.
            callback(seekableCameras, null);
            return true;
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // If the connection still reports connected, the method returns early and _connection
            // keeps its value. If IsConnected throws, the exception is shown and the reference is
            // then cleared.
            if (_connection != null && _needToEndSearch)
            {
                try
                {
                    if (_connection.IsConnected)
                        return;
                }
                catch (Exception ex)
                {
                    ErrorDebug.ShowException(ex);
                }
            }

            _connection = null;
        }
    }
}
