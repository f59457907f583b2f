// Stands in for CArchiveStreamSampleProvider / IArchiveStreamSampleProvider of the
// ArchiveSampleProvider COM interop: the native sample provider that plays one stream of a local
// archive store from the stream's segments (a stream index inside an .xpa file, with its first and
// last sample time). The native reader of .xpa data is not here, so this stand-in loads no data:
// it keeps the stream it was given and its segments, and gives the graph no sample provider
// (it is no IIntegralSampleProvider2).
using System;
using System.Collections.Generic;

namespace ArchiveSampleProvider
{
    public interface IArchiveStreamSampleProvider
    {
        /// <summary>
        /// Names the stream and gives its kind (4 for video, 1 for audio, as the callers pass).
        /// </summary>
        void SetStreamInfo(string streamName, int streamType);

        /// <summary>
        /// Adds a segment of the stream: stream <paramref name="fileStreamIndex"/> of the file at
        /// <paramref name="filePath"/>, holding samples from <paramref name="minimumSampleTime"/> to
        /// <paramref name="maximumSampleTime"/>.
        /// </summary>
        void AddFileStream(string filePath, int fileStreamIndex, long minimumSampleTime, long maximumSampleTime);
    }

    public interface CArchiveStreamSampleProvider : IArchiveStreamSampleProvider
    {
    }

    public class CArchiveStreamSampleProviderClass : CArchiveStreamSampleProvider
    {
        public void SetStreamInfo(string streamName, int streamType)
        {
            if (streamName == null)
                throw new ArgumentNullException("streamName");

            _streamName = streamName;
            _streamType = streamType;
        }

        public void AddFileStream(string filePath, int fileStreamIndex, long minimumSampleTime, long maximumSampleTime)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            _segments.Add(new KeyValuePair<string, int>(filePath, fileStreamIndex));
        }

        string _streamName;
        int _streamType;
        readonly List<KeyValuePair<string, int>> _segments = new List<KeyValuePair<string, int>>();
    }
}
