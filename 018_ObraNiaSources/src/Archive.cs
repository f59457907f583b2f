/*
 * Exposes a recorded-data storage archive, opened from a file path, as a source of streams that
 * can be searched by time and played back. Streams lists each stored video or audio stream as a
 * camera or audio channel, numbered by its stored stream id. A search provider from
 * CreateSearchProvider calls Search. Search turns matching input streams into seekable copies that
 * carry the archive's stream info and time span. CreateSampleProvider later builds a playback
 * provider for such a copy from its file segments, so Search must run before a seekable stream can
 * render.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Integral.Archiving.Storage;
using Integral.Archiving.Contracts;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a client-side source of recorded data (from a remote LocalArchive).
    /// </summary>
    public class Archive : Source, ISearchableSource
    {
        /// <summary>
        /// Contructs an Archive source object with the given archive storage path.
        /// </summary>
        /// <param name="storagePath">Path of the archive storage file.</param>
        public Archive(string storagePath)
        {
            // The full path is kept separately because CreateSampleProvider combines every segment
            // file path with it; the storage archive itself is opened with the path as given.
            _archivePath = Path.GetFullPath(storagePath);
            _archive = Integral.Archiving.Storage.Archive.Open(storagePath);
        }

        #region Archive Properties

        /// <summary>
        /// Gets the earliest sample time available locally.
        /// </summary>
        public DateTime EarliestSampleTime
        {
            get
            {
                return _archive.EarliestSampleTime;
            }
        }

        /// <summary>
        /// Gets the latest sample time available locally.
        /// </summary>
        public DateTime LatestSampleTime
        {
            get
            {
                return _archive.LatestSampleTime;
            }
        }

        /// <summary>
        /// Gets the current UTC date/time.  Extended from ISearchableSource.
        /// </summary>
        public DateTime CurrentUtcTime
        {
            get
            {
                // Comes from the system clock, not from the archive, so it can be later than
                // LatestSampleTime.
                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Built anew from the archive's source settings on every read, so callers get fresh
        /// objects each time. Video settings become ArchiveCamera objects with the detected flag
        /// fixed at 1, and audio settings become ArchiveAudioChannel objects; any other settings
        /// type is skipped. The stream number is the stored StreamId, which Search later matches
        /// against.
        /// </summary>
        public override StreamCollection Streams
        {
            get
            {
                StreamCollection streamQueue = new StreamCollection();

                SourceSettings[] sources = _archive.GetSources();
                foreach (SourceSettings sourceSettings in sources)
                {
                    StreamSettings[] streams = sourceSettings.Streams;
                    foreach (StreamSettings streamSettings in streams)
                    {
                        if (streamSettings is VideoStreamSettings)
                        {
                            ICamera camera = new ArchiveCamera(this, streamSettings.Name, streamSettings.StreamId, 1);
                            streamQueue.Add(camera);
                        }
                        else if (streamSettings is AudioStreamSettings)
                        {
                            IAudioChannel audioChannel = new ArchiveAudioChannel(this, streamSettings.Name, streamSettings.StreamId);
                            streamQueue.Add(audioChannel);
                        }
                    }
                }

                return streamQueue;
            }
        }
        public override IStreamPlayer GetDefaultStreamPlayer()
        {
            // Archive streams play only through providers built for seekable search results, not
            // through a player from this source.
            throw new NotSupportedException("Streams from an archive cannot be rendered.");
        }
        #endregion

        #region Search Provider

        public object CreateSearchProvider()
        {
            return new ArchiveSearchProvider(this);
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region Archive Members

        /// <summary>
        /// Only input streams whose Source is this archive contribute ids, and the storage search
        /// is asked for those ids over startTime to endTime. Each hit is matched back to an input
        /// stream by id and type and wrapped in a seekable copy. A hit with no matching input of
        /// the expected class adds nothing to resultStreams.
        /// </summary>
        internal void Search(DateTime startTime, DateTime endTime, StreamCollection inputStreams, StreamCollection resultStreams)
        {
            List<int> streamIDs = new List<int>();
            foreach (IStream stream in inputStreams)
                if (object.Equals(stream.Source, this))
                    streamIDs.Add(stream.Number);

            ArchiveStreamInfo[] streams = _archive.SearchStreams(streamIDs.ToArray(), startTime, endTime);
            foreach (ArchiveStreamInfo info in streams)
            {
                // The storage library's StreamType is a different enum from the StreamType passed
                // to FindByNumberAndType, hence the full qualification.
                if (info.Type == Integral.Archiving.Storage.StreamType.Video)
                {
                    ArchiveCamera inputCamera = inputStreams.FindByNumberAndType(info.StreamID, StreamType.Video) as ArchiveCamera;
                    if (inputCamera != null)
                    {
                        ArchiveSeekableCamera camera = new ArchiveSeekableCamera(inputCamera);
                        camera.ArchiveStream = info;
                        // FromFileTimeUtc reads the stored values as Windows file times
                        // (100-nanosecond ticks since 1601 UTC) and gives the stream's span as UTC
                        // DateTime values.
                        camera.TimeStart = DateTime.FromFileTimeUtc(info.FirstSampleTime);
                        camera.TimeEnd = DateTime.FromFileTimeUtc(info.LastSampleTime);

                        resultStreams.Add(camera);
                    }
                }
                else if (info.Type == Integral.Archiving.Storage.StreamType.Audio)
                {
                    ArchiveAudioChannel inputAudioChannel = inputStreams.FindByNumberAndType(info.StreamID, StreamType.Audio) as ArchiveAudioChannel;
                    if (inputAudioChannel != null)
                    {
                        ArchiveSeekableAudioChannel audioChannel = new ArchiveSeekableAudioChannel(inputAudioChannel);
                        audioChannel.ArchiveStream = info;
                        audioChannel.TimeStart = DateTime.FromFileTimeUtc(info.FirstSampleTime);
                        audioChannel.TimeEnd = DateTime.FromFileTimeUtc(info.LastSampleTime);

                        resultStreams.Add(audioChannel);
                    }
                }
            }
        }
        /// <summary>
        /// Returns null for a null stream, for a stream whose root ancestor belongs to another
        /// source, for any type other than the two seekable classes, and for a seekable stream
        /// whose ArchiveStream was never set by Search.
        /// </summary>
        internal IntegralBaseSampleProvider.IIntegralSampleProvider2 CreateSampleProvider(IStream stream)
        {
            if (stream == null)
                return null;

            IStream root = stream;
            // Ownership is judged on the topmost ancestor reached through Parent, so a stream
            // derived from an archive stream is accepted too.
            while (root.Parent != null)
                root = root.Parent;

            if (object.Equals(root.Source, this) == false)
                return null;

            if (stream is ArchiveSeekableCamera)
            {
                ArchiveSeekableCamera camera = stream as ArchiveSeekableCamera;
                ArchiveStreamInfo archiveStream = camera.ArchiveStream;
                if (archiveStream != null)
                {
                    ArchiveSampleProvider.CArchiveStreamSampleProvider provider = new ArchiveSampleProvider.CArchiveStreamSampleProviderClass();
                    ((ArchiveSampleProvider.IArchiveStreamSampleProvider)provider).SetStreamInfo(archiveStream.Name, 4);
                    ArchiveStreamSegmentInfo[] segments = archiveStream.Segments;
                    // One file stream is added per stored segment, in the order of Segments, each
                    // with its index inside the file and its minimum and maximum sample times.
                    for (int index = 0; index < segments.Length; ++index)
                    {
                        ((ArchiveSampleProvider.IArchiveStreamSampleProvider)provider).AddFileStream(Path.Combine(_archivePath, segments[index].FilePath), segments[index].FileStreamIndex, segments[index].MinimumSampleTime, segments[index].MaximumSampleTime);
                    }
                    return provider as IntegralBaseSampleProvider.IIntegralSampleProvider2;
                }
            }
            else if (stream is ArchiveSeekableAudioChannel)
            {
                ArchiveSeekableAudioChannel audioChannel = stream as ArchiveSeekableAudioChannel;
                ArchiveStreamInfo archiveStream = audioChannel.ArchiveStream;
                if (archiveStream != null)
                {
                    ArchiveSampleProvider.CArchiveStreamSampleProviderClass provider = new ArchiveSampleProvider.CArchiveStreamSampleProviderClass();
                    provider.SetStreamInfo(archiveStream.Name, 1);
                    ArchiveStreamSegmentInfo[] segments = archiveStream.Segments;
                    for (int index = 0; index < segments.Length; ++index)
                    {
                        provider.AddFileStream(Path.Combine(_archivePath, segments[index].FilePath), segments[index].FileStreamIndex, segments[index].MinimumSampleTime, segments[index].MaximumSampleTime);
                    }
                    return provider as IntegralBaseSampleProvider.IIntegralSampleProvider2;
                }
            }

            return null;
        }

        #endregion

        #region Archive Fields

        /// <summary>
        /// Full path of the storage file and the base for segment file paths.
        /// </summary>
        string _archivePath;
        /// <summary>
        /// Opened in the constructor; all stream listing and searching goes through it.
        /// </summary>
        Integral.Archiving.Storage.Archive _archive;

        #endregion
    }
}
