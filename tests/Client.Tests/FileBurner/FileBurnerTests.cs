using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FileBurner;
using FileBurner.Interop;
using Xunit;
using Burner = global::FileBurner.FileBurner;

namespace Client.Tests.FileBurner
{
    /// <summary>
    /// The burner of 009 as 012's export page drives it, over the IMAPI2 stand-in: the drives are
    /// the test's own (DiscDrive.Attached), so the tests of this class run one at a time.
    /// </summary>
    public class FileBurnerTests : IDisposable
    {
        /// <summary>
        /// Disc block size in bytes. Each file takes whole blocks.
        /// </summary>
        private const int Block = 2048;
        private readonly string _dir;

        public FileBurnerTests()
        {
            // DiscDrive.Attached is shared static state. Clearing it in both the constructor and
            // Dispose keeps drives from carrying over between tests.
            DiscDrive.Attached.Clear();
            _dir = Path.Combine(Path.GetTempPath(), "FileBurnerTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            DiscDrive.Attached.Clear();
            Directory.Delete(_dir, true);
        }

        private string MakeFile(string name, int size, byte fill)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllBytes(path, Enumerable.Repeat(fill, size).ToArray());
            return path;
        }

        /// <summary>
        /// A drive holding a disc that already has one session of one block, with freeBlocks left.
        /// </summary>
        private static DiscDrive AttachAppendableDisc(long freeBlocks)
        {
            // Capacity is the one used session block plus freeBlocks, so exactly freeBlocks remain
            // free.
            DiscDrive drive = new DiscDrive("drive-1", "TEST-RW", "E:\\", IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR, 1 + freeBlocks);
            drive.Sessions.Add(new byte[Block]);
            DiscDrive.Attached.Add(drive);
            return drive;
        }

        /// <summary>
        /// Runs 012's WriteFileToDisk steps and waits for BurnComplete; returns GetError then.
        /// </summary>
        private static Err Burn(Burner burner, IEnumerable<string> files, List<Err> errors, List<KeyValuePair<int, string>> progress)
        {
            using (ManualResetEvent complete = new ManualResetEvent(false))
            {
                // Handlers are attached before BurnDisk. The lists are locked because the events
                // may arrive on the burn's own thread.
                burner.BurnComplete += (s, e) => { Assert.Same(burner, s); complete.Set(); };
                burner.ErrorOccurred += (s, err, details) => { lock (errors) errors.Add(err); };
                burner.BurnProgressChanged += (s, percent, status) => { lock (progress) progress.Add(new KeyValuePair<int, string>(percent, status)); };
                foreach (string file in files)
                {
                    burner.AddFile(file);
                }
                Options opt = new Options { VolumeLabel = "EXPORT" };
                List<MsftDiscRecorder2> recorders = burner.GetDiscRecorders();
                // A recorder is set only when exactly one is found. With none, DiscRecorder stays
                // unset and the burn is refused as OPTIONS_NOT_FULLY_SET.
                if (recorders.Count == 1)
                {
                    opt.DiscRecorder = recorders[0];
                }
                burner.BurnDisk(opt);
                // BurnComplete is raised for refused burns too, so GetError is read only after it.
                Assert.True(complete.WaitOne(TimeSpan.FromSeconds(30)), "BurnComplete was not raised");
                burner.CloseDiscRecorders();
                return burner.GetError();
            }
        }

        [Fact]
        public void BurnDisk_WritesQueuedFilesAsNewSessionAndReportsFinished()
        {
            DiscDrive drive = new DiscDrive("drive-1", "TEST-RW", "E:\\", IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR, 2295104);
            DiscDrive.Attached.Add(drive);
            string a = MakeFile("a.xpa", 3000, 0xAA);
            string b = MakeFile("b.xpa", 100 * Block, 0xBB);
            List<Err> errors = new List<Err>();
            List<KeyValuePair<int, string>> progress = new List<KeyValuePair<int, string>>();

            Err result = Burn(new Burner(null), new[] { a, b }, errors, progress);

            Assert.Equal((Err)7, result);
            Assert.Empty(errors);
            Assert.Contains(progress, p => p.Value.StartsWith("Progress: ") && p.Key > 0 && p.Key < 100);
            Assert.Equal(new KeyValuePair<int, string>(100, "Completed!"), progress.Last());
            byte[] session = Assert.Single(drive.Sessions);
            // The 3000 bytes round up to 2 blocks, followed by 100 blocks. The rest of the first
            // file's last block is zero-filled.
            Assert.Equal(2 * Block + 100 * Block, session.Length);
            Assert.True(session.Take(3000).All(x => x == 0xAA));
            Assert.True(session.Skip(3000).Take(2 * Block - 3000).All(x => x == 0));
            Assert.True(session.Skip(2 * Block).All(x => x == 0xBB));
        }

        /// <summary>
        /// Each file takes whole blocks; the queue's sum must stay under 99% of the disc's free
        /// blocks, or the burn is refused before it starts.
        /// </summary>
        [Theory]
        [InlineData(new[] { 3000, 3000 }, 8, Err.BURN_FINISHED)]
        [InlineData(new[] { 3000, 3000 }, 4, Err.NOT_ENOUGH_SPACE)]
        [InlineData(new[] { 2048 }, 2, Err.BURN_FINISHED)]
        [InlineData(new[] { 2049 }, 2, Err.NOT_ENOUGH_SPACE)]
        [InlineData(new[] { 98 * Block }, 100, Err.BURN_FINISHED)]
        [InlineData(new[] { 99 * Block }, 100, Err.NOT_ENOUGH_SPACE)]
        public void BurnDisk_ChecksQueuedSizeAgainstFreeBlocks(int[] fileSizes, int freeBlocks, Err expected)
        {
            // Two 3000-byte files take 2 blocks each, 4 in all. That fails against 99% of 4 (3.96)
            // and passes against 7.92. A 2049-byte file takes 2 blocks against a limit of 1.98,
            // and 99 blocks is not under 99.
            DiscDrive drive = AttachAppendableDisc(freeBlocks);
            string[] files = fileSizes.Select((size, i) => MakeFile("f" + i + ".bin", size, 1)).ToArray();
            List<Err> errors = new List<Err>();

            Err result = Burn(new Burner(null), files, errors, new List<KeyValuePair<int, string>>());

            Assert.Equal(expected, result);
            // A refused burn adds no session, so only the disc's existing one remains.
            Assert.Equal(expected == Err.BURN_FINISHED ? 2 : 1, drive.Sessions.Count);
            Assert.Equal(expected == Err.BURN_FINISHED ? "" : expected.ToString(), string.Join(",", errors));
        }

        public enum Setup { NoDriveAttached, NoFileQueued, ReadOnlyDisc }

        [Theory]
        [InlineData(Setup.NoDriveAttached, Err.OPTIONS_NOT_FULLY_SET)]
        [InlineData(Setup.NoFileQueued, Err.NO_FILES_ADDED)]
        [InlineData(Setup.ReadOnlyDisc, Err.INVALID_MEDIA)]
        public void BurnDisk_IsRefusedWithError(Setup setup, Err expected)
        {
            // ReadOnlyDisc puts a DVD-ROM in the drive, and the other setups use a CD-R.
            if (setup != Setup.NoDriveAttached)
            {
                DiscDrive.Attached.Add(new DiscDrive("drive-1", "TEST-ROM", "E:\\",
                    setup == Setup.ReadOnlyDisc ? IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDROM : IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDR, 359847));
            }
            // A path that does not exist is not queued.
            string[] files = setup == Setup.NoFileQueued ? new[] { Path.Combine(_dir, "missing.xpa") } : new[] { MakeFile("a.xpa", 10, 1) };
            List<Err> errors = new List<Err>();

            Err result = Burn(new Burner(null), files, errors, new List<KeyValuePair<int, string>>());

            Assert.Equal(expected, result);
            // Each refusal raises ErrorOccurred exactly once, with the same code GetError returns.
            Assert.Equal(expected, Assert.Single(errors));
        }
    }
}
