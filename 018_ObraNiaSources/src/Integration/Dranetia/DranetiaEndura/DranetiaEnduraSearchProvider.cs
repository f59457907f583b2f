/*
 * Runs a recording search for Dranetia Endura cameras over a recorder connection. OnSearch reports
 * progress and gives up when the connection is down or no camera streams are among the inputs.
 * Otherwise it shifts the search window by the recorder's local time bias and hands the seekable
 * cameras it finds, reassigned to OutputStreamsSource, to the callback.
 */
namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    using System;
    using System.Collections.Generic;

    using global::Dranetia.Endura.Stream;
    
    internal sealed class DranetiaEnduraSearchProvider : SearchProviderBase
    {
        #region Construction

        /// <summary>
        /// A null connection is rejected at once, since every search goes through it.
        /// </summary>
        public DranetiaEnduraSearchProvider(DranetiaEnduraRecorderConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            _connection = connection;
        }

        #endregion
        #region Inherited members

        protected override bool OnBeforeInputStreamAdded(IStream stream)
        {
            // Only streams from a DranetiaEnduraSource are accepted as search inputs.
            return (stream.Source is DranetiaEnduraSource);
        }

        /// <summary>
        /// Returns false without calling the callback when it gives up; on success the callback
        /// gets the streams and a null error.
        /// </summary>
        protected override bool OnSearch(Action<StreamCollection, Exception> callback)
        {
            PostSearchProgressChanged(10);

            if (!_connection.IsConnected)
                return false;

            PostSearchProgressChanged(20);

            CameraCollection cameras = new CameraCollection(InputStreams.Count);

            foreach (IStream stream in this.InputStreams)
            {
                // Streams that are not DranetiaEnduraCamera instances are silently skipped; if none
                // remain, the search is abandoned.
                if (!(stream is ICamera))
                    continue;

                DranetiaEnduraCamera cam = (stream as DranetiaEnduraCamera);

                if (cam == null)
                    continue;

                cameras.Add(cam);
            }

            if (cameras.Count == 0)
                return false;

            PostSearchProgressChanged(50);

            // Both ends are shifted by the same recorder bias, so the window length is unchanged.
            DateTime startTime = this.StartTime + _connection.Source.RecorderLocalTimeBias;
            DateTime endTime = this.EndTime + _connection.Source.RecorderLocalTimeBias;

            List<DranetiaEnduraSeekableCamera> result = _connection.Search(cameras, startTime, endTime, "AllRecord");

            StreamCollection outputStreams = new StreamCollection();

            foreach (DranetiaEnduraSeekableCamera seekable in result)
            {
                // Each result is moved to this provider's output source before it is returned.
                seekable.Source = this.OutputStreamsSource;

                outputStreams.Add(seekable);
            }

            PostSearchProgressChanged(100);
            callback(outputStreams, null);

            return true;
        }
        #endregion
        #region Data

        DranetiaEnduraRecorderConnection _connection;

        #endregion
    }
}
