using System;
using System.IO;
using Integral.Archiving.Contracts;
using Integral.Archiving.Storage;
using Xunit;

namespace Client.Tests.Archiving
{
    public class ArchiveDataFileTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own folder under the temp path, so tests never share files, and
        /// Dispose deletes the whole folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ArchivingTests_" + Guid.NewGuid().ToString("N"));
        private readonly string relativePath = Path.Combine("Data", "src", "2020", "01", "02", "103000_00.tmp");

        public ArchiveDataFileTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, relativePath)));
            // The file's 1234 bytes let Size be checked after the rename to show the content moved
            // with it.
            File.WriteAllBytes(Path.Combine(root, relativePath), new byte[1234]);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private ArchiveDataFile NewFile()
        {
            StreamSettings[] streams =
            {
                new VideoStreamSettings { StreamNumber = 3, Name = "Cam 3" },
                new AudioStreamSettings { StreamNumber = 1, Name = "Mic 1" },
                new StreamSettings { StreamNumber = 9, Name = "Other" },
            };
            // The order of the streams fixes the indexes the tests use: 0 is the video stream
            // numbered 3, 1 is the audio stream numbered 1, and 2 is a plain StreamSettings that
            // reads back as Unknown.
            return new ArchiveDataFile(root, relativePath, streams, true);
        }

        // Registering renames the temporary file to .xpa; it stays temporary until the catalogue
        // commit marks it permanent.
        [Fact]
        public void RegisteringRenamesTheTemporaryFile()
        {
            ArchiveDataFile file = NewFile();

            file.ChangeExtension(".xpa");

            Assert.Equal(Path.ChangeExtension(relativePath, ".xpa"), file.RelativePath);
            Assert.False(File.Exists(Path.Combine(root, relativePath)));
            Assert.True(File.Exists(Path.Combine(root, file.RelativePath)));
            Assert.Equal(1234, file.Size);
            Assert.True(file.IsTemporary);
        }

        [Fact]
        public void RenameOntoAnExistingFileFailsAndKeepsThePath()
        {
            // A one-byte file already at the .xpa name makes the rename collide.
            File.WriteAllBytes(Path.Combine(root, Path.ChangeExtension(relativePath, ".xpa")), new byte[1]);
            ArchiveDataFile file = NewFile();

            Assert.Throws<IOException>(() => file.ChangeExtension(".xpa"));
            // After the failed rename, RelativePath still names the .tmp file that is still on
            // disk.
            Assert.Equal(relativePath, file.RelativePath);
        }

        [Fact]
        public void StreamsAreDescribedByTheirSettings()
        {
            ArchiveDataFile file = NewFile();

            Assert.Equal(3, file.StreamCount);
            Assert.Equal(new[] { StreamType.Video, StreamType.Audio, StreamType.Unknown },
                new[] { file.GetStreamType(0), file.GetStreamType(1), file.GetStreamType(2) });
            Assert.Equal(1, file.GetStreamNumber(1));
            Assert.Equal("Cam 3", file.GetStreamName(0));
        }

        [Fact]
        public void SampleTimesWidenPerStreamAndEmptyStreamsStayZero()
        {
            ArchiveDataFile file = NewFile();

            // Samples arrive out of order, and each stream keeps its own smallest and largest
            // time: 500, 300 and 400 give 300 to 500.
            file.RecordStreamSampleTime(0, 500);
            file.RecordStreamSampleTime(0, 300);
            file.RecordStreamSampleTime(0, 400);
            file.RecordStreamSampleTime(1, 900);

            Assert.Equal(300, file.GetStreamMinimumSampleTime(0));
            Assert.Equal(500, file.GetStreamMaximumSampleTime(0));
            // Stream 2 never recorded a sample, so both of its ends read 0.
            Assert.Equal(0, file.GetStreamMinimumSampleTime(2));
            Assert.Equal(0, file.GetStreamMaximumSampleTime(2));
            // The file's range spans its streams and ignores the stream with no sample.
            Assert.Equal(300, file.MinimumSampleTime);
            Assert.Equal(900, file.MaximumSampleTime);
        }
    }
}
