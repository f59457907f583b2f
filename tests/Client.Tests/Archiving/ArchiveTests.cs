using System;
using System.IO;
using Integral.Archiving.Storage;
using Xunit;

namespace Client.Tests.Archiving
{
    // Only the rules that run before the Jet catalogue is opened: Jet (OLE DB) is not on this machine.
    public class ArchiveTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own folder under the temp path, so tests never share files, and
        /// Dispose deletes the whole folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ArchivingTests_" + Guid.NewGuid().ToString("N"));

        public ArchiveTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// The file is empty because these checks only need the database file to be present.
        /// </summary>
        private string PutDatabase(string dir)
        {
            Directory.CreateDirectory(dir);
            string db = Path.Combine(dir, "IArchive.mdb");
            File.WriteAllBytes(db, new byte[0]);
            return db;
        }

        [Fact]
        public void OpeningWhereNoArchiveIsNamesTheMissingDatabase()
        {
            string storage = Path.Combine(root, "none");

            ArchiveStorageException ex = Assert.Throws<ArchiveStorageException>(() => Archive.Open(storage));

            Assert.Equal("The archive database '" + Path.Combine(storage, "IArchive.mdb") + "' was not found.", ex.Message);
            Assert.False(Archive.Exists(storage));
        }

        [Fact]
        public void CreatingOverAnArchiveNamesTheExistingDatabase()
        {
            string db = PutDatabase(root);

            ArchiveStorageException ex = Assert.Throws<ArchiveStorageException>(() => Archive.Create(root));

            Assert.Equal("An archive database already exists at '" + db + "'.", ex.Message);
            Assert.True(Archive.Exists(root));
        }

        [Theory]
        // An archive inside the new location.
        [InlineData("new", "new/a/b")]
        // An archive in a folder above the new location.
        [InlineData("x/y/new", "x")]
        public void AnArchiveMayNotNestInAnother(string location, string existing)
        {
            // The message has to name the database that blocks the location, whether it sits above
            // or below it.
            string db = PutDatabase(Path.Combine(root, existing));
            string storage = Path.Combine(root, location);
            Directory.CreateDirectory(storage);

            ArchiveStorageException ex = Assert.Throws<ArchiveStorageException>(() => Archive.CheckArchiveLocation(storage));

            Assert.Contains(db, ex.Message);
        }

        [Fact]
        public void ASiblingArchiveIsAllowed()
        {
            // A folder under the same parent is neither above nor below the new location, so no
            // exception is expected.
            PutDatabase(Path.Combine(root, "other"));
            string storage = Path.Combine(root, "new");
            Directory.CreateDirectory(storage);

            Assert.Null(Record.Exception(() => Archive.CheckArchiveLocation(storage)));
        }

        [Fact]
        public void FreeSpaceIsReadFromTheStorageDrive()
        {
            // Only a positive value is checked, so the drive holding the temp folder needs some
            // free space.
            Assert.True(Archive.GetStorageFreeSpace(root) > 0);
        }
    }
}
