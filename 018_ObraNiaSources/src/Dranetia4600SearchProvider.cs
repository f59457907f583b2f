/*
 * Runs searches over a Dranetia4600Connection. OnBeforeInputStreamAdded admits only streams whose
 * source is a Dranetia4600Source, and OnSearch wraps the admitted Dranetia4600Camera inputs as
 * seekable cameras. OnSearch creates a single search on the connection, stops it, sets its time to
 * StartTime, and reports the collection through the callback before returning.
 */
using System;
using System.Windows.Forms;
using DXSharp;
using Integral.ErrorHandler;

namespace ObraNia.Sources
{
    /// <summary>
    /// Search provider for Dranetia 4600 recorders. It accepts only Dranetia4600Source streams and
    /// returns seekable wrappers for the cameras among them.
    /// </summary>
    internal sealed class Dranetia4600SearchProvider : SearchProviderBase
    {
        #region Private members

        private Dranetia4600Connection _connection;
        #endregion

        /// <summary>
        /// Set in the constructor; Dispose checks the connection only while this is true.
        /// </summary>
        private bool _needToEndSearch;

        #region Constructors

        public Dranetia4600SearchProvider(Dranetia4600Connection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            this._connection = connection;
            this._needToEndSearch = true;
        }
        #endregion

        #region Base overrides

        protected override bool OnBeforeInputStreamAdded(IStream stream)
        {
            var source = stream.Source;

            if (source is Dranetia4600Source)
            {
                return true;
            }

            return false;
        }

        protected override bool OnSearch(Action<StreamCollection, Exception> callback)
        {
            // false reports that no search ran, and the callback is not invoked.
            if (this._connection == null)
            {
                return false;
            }

            var searchPlayback = this._connection.Connection.CreateSingleSearch();
            if (searchPlayback == null)
            {
                return false;
            }

            // The new search is stopped before SearchTime is set.
            searchPlayback.Stop();

            searchPlayback.SearchTime = this.StartTime;

            var collection = new StreamCollection();

            foreach (var camera in this.InputStreams.Cameras)
            {
                if (camera is Dranetia4600Camera)
                {
                    // Only Dranetia4600Camera inputs are wrapped; other cameras are left out of the
                    // result.
                    collection.Add(new Dranetia4600SeekableCamera(camera as Dranetia4600Camera, this.OutputStreamsSource));
                }
            }

            // The callback runs synchronously with a null exception before OnSearch returns true.
            callback.Invoke(collection, null);
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs before the connection check.
            base.Dispose(disposing);

            if (this._connection != null && this._needToEndSearch)
            {
                try
                {
                    // When the connection reports itself connected, the method returns before
                    // clearing _connection; if IsConnected throws, the error is shown and
                    // _connection is still cleared.
                    if (this._connection.IsConnected)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // errors
                    ErrorDebug.ShowException(ex);
                }
            }
            this._connection = null;
        }

        #endregion
    }
}
