using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Client.Tests.ServersFile
{
    /// <summary>
    /// 019 ZalnoLin: a recordset (made from a DataTable by 007's clsMyConnection, as query results
    /// are) saved to a file, plain or encrypted, and read back through the ADODB stand-in.
    /// </summary>
    public class RecordPersistTests : IDisposable
    {
        private readonly string mDir;

        public RecordPersistTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "ServersFile_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Builds a recordset with 0, 1 or 2 rows. The second row has a null name, so the read-back
        /// checks that nulls survive.
        /// </summary>
        private static ADODB.Recordset Cameras(int rows)
        {
            var table = new DataTable();
            table.Columns.Add("CameraName", typeof(string));
            table.Columns.Add("PortNumber", typeof(int));
            table.Columns.Add("Active", typeof(bool));
            if (rows > 0)
            {
                table.Rows.Add("Lobby", 8000, true);
            }
            if (rows > 1)
            {
                // DataTable stores a null cell as DBNull, which is what AssertCameras expects
                // back.
                table.Rows.Add(null, 8001, false);
            }
            return dalteVia.clsMyConnection.ConvertToRecordset(table);
        }

        /// <summary>Reverses clsCryptoFilterBox: salt, IV, then AES-256-CBC with a PBKDF2 key.</summary>
        private static byte[] Decrypt(string file, string password)
        {
            byte[] data = File.ReadAllBytes(file);
            byte[] salt = new byte[16];
            byte[] iv = new byte[16];
            Array.Copy(data, 0, salt, 0, 16);
            Array.Copy(data, 16, iv, 0, 16);
            // Must match the writer: 16-byte salt and IV at the front, 10000 iterations, a 32-byte
            // key.
            using (var keyMaker = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, 10000))
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(keyMaker.GetBytes(32), iv))
            {
                return decryptor.TransformFinalBlock(data, 32, data.Length - 32);
            }
        }

        private static void AssertCameras(string file)
        {
            var read = new ADODB.Recordset();
            read.Open(file, Type.Missing, ADODB.CursorTypeEnum.adOpenUnspecified, ADODB.LockTypeEnum.adLockUnspecified, -1);
            Assert.Equal(2, read.RecordCount);
            // The int column must come back as adInteger, not widened or turned into text.
            Assert.Equal(ADODB.DataTypeEnum.adInteger, read.Fields["PortNumber"].Type);
            Assert.Equal("Lobby", read.Fields["CameraName"].Value);
            // Assert.Equal on a boxed value compares types as well, so the value must be a boxed
            // Int32.
            Assert.Equal(8000, read.Fields["PortNumber"].Value);
            Assert.Equal(true, read.Fields["Active"].Value);
            read.MoveNext();
            Assert.Equal(DBNull.Value, read.Fields["CameraName"].Value);
            Assert.Equal(8001, read.Fields["PortNumber"].Value);
            read.MoveNext();
            Assert.True(read.EOF);
        }

        [Fact]
        public void SaveRecordsetToFile_WritesAFileThatReadsBack()
        {
            string file = Path.Combine(mDir, "cameras.rs");
            bool overwrite = true, encrypt = false;
            string key = "";

            bool saved = new ZalnoLin.cDigRecordPersist().SaveRecordsetToFile(Cameras(2), file, ref overwrite, ref encrypt, ref key);

            Assert.True(saved);
            AssertCameras(file);
        }

        [Fact]
        public void SaveRecordsetToFile_Encrypted_WritesOnlyTheEncryptedFile()
        {
            string file = Path.Combine(mDir, "cameras.rs");
            bool overwrite = true, encrypt = true;
            string key = "k3y";

            bool saved = new ZalnoLin.cDigRecordPersist().SaveRecordsetToFile(Cameras(2), file, ref overwrite, ref encrypt, ref key);

            Assert.True(saved);
            // Encrypting goes through a "<name>_Temp.txt" file, which must be gone afterwards.
            Assert.False(File.Exists(Path.Combine(mDir, "cameras_Temp.txt")));
            string plain = Path.Combine(mDir, "plain.rs");
            // The decrypted bytes go to their own file so the same reader checks both cases.
            File.WriteAllBytes(plain, Decrypt(file, key));
            AssertCameras(plain);
        }

        [Fact]
        public void SaveRecordsetToFile_ExistingFileWithoutOverwrite_RaisesFileExistsAndKeepsTheFile()
        {
            string file = Path.Combine(mDir, "cameras.rs");
            File.WriteAllText(file, "old");
            bool overwrite = false, encrypt = false;
            string key = "";

            // These failures come as exceptions with fixed messages, not as a false return.
            Exception ex = Assert.ThrowsAny<Exception>(() => new ZalnoLin.cDigRecordPersist().SaveRecordsetToFile(Cameras(2), file, ref overwrite, ref encrypt, ref key));

            Assert.Equal("File already exists", ex.Message);
            Assert.Equal("old", File.ReadAllText(file));
        }

        [Fact]
        public void SaveRecordsetToFile_NoRows_RaisesNoRecordsAndWritesNothing()
        {
            string file = Path.Combine(mDir, "cameras.rs");
            bool overwrite = true, encrypt = false;
            string key = "";

            Exception ex = Assert.ThrowsAny<Exception>(() => new ZalnoLin.cDigRecordPersist().SaveRecordsetToFile(Cameras(0), file, ref overwrite, ref encrypt, ref key));

            Assert.Equal("No records found", ex.Message);
            // With no rows the call must raise before anything is written.
            Assert.False(File.Exists(file));
        }
    }
}
