using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Client.Tests.ServersFile
{
    /// <summary>019 ZalnoLin: cDigSenEncrypt encrypting a file and reporting progress.</summary>
    public class EncryptTests : IDisposable
    {
        private readonly string mDir;

        public EncryptTests()
        {
            // Each test gets its own folder under the temp path, because xUnit builds a new
            // instance per test; Dispose removes it with everything in it.
            mDir = Path.Combine(Path.GetTempPath(), "ServersFile_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// File layout: 16 bytes of salt, 16 bytes of IV, then ciphertext. The key is 32 bytes from
        /// PBKDF2 over the UTF-8 password with 10000 iterations, so AES-256. Aes.Create defaults to
        /// CBC with PKCS7 padding.
        /// </summary>
        private static byte[] Decrypt(string file, string password)
        {
            byte[] data = File.ReadAllBytes(file);
            byte[] salt = new byte[16];
            byte[] iv = new byte[16];
            Array.Copy(data, 0, salt, 0, 16);
            Array.Copy(data, 16, iv, 0, 16);
            using (var keyMaker = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, 10000))
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(keyMaker.GetBytes(32), iv))
            {
                // Ciphertext starts at offset 32. The 10000-byte test input is a whole number of
                // blocks, so padding adds a full block: 10016 bytes of ciphertext, and a
                // 10048-byte file.
                return decryptor.TransformFinalBlock(data, 32, data.Length - 32);
            }
        }

        [Fact]
        public void EncryptFile_EncryptsWithTheKeyAndReportsProgressUpTo100()
        {
            string source = Path.Combine(mDir, "source.bin");
            string destination = Path.Combine(mDir, "dest.bin");
            byte[] content = new byte[10000];
            // A fixed seed keeps the content the same on every run.
            new Random(7).NextBytes(content);
            File.WriteAllBytes(source, content);
            var progress = new List<float>();
            var encrypt = new ZalnoLin.cDigSenEncrypt();
            encrypt.FileProgress += (ref float percentage) => progress.Add(percentage);
            string key = "k3y";
            bool overwrite = true, deleteSource = false;

            string status = encrypt.EncryptFile(source, ref destination, ref key, ref overwrite, ref deleteSource);

            Assert.Equal("", status);
            Assert.Equal(content, Decrypt(destination, key));
            Assert.True(File.Exists(source));
            // A 10000-byte file must give exactly three reports, strictly rising and ending at
            // exactly 100.
            Assert.Equal(3, progress.Count);
            Assert.True(progress[0] < progress[1] && progress[1] < progress[2]);
            Assert.Equal(100f, progress[2]);
        }

        [Fact]
        public void EncryptFile_WithoutKey_UsesThePasswordProperty()
        {
            string source = Path.Combine(mDir, "source.txt");
            string destination = Path.Combine(mDir, "dest.bin");
            File.WriteAllText(source, "abc");
            var encrypt = new ZalnoLin.cDigSenEncrypt();
            encrypt.Password = "secret";
            // An empty key makes EncryptFile fall back to the Password property.
            string key = "";
            bool overwrite = true, deleteSource = true;

            encrypt.EncryptFile(source, ref destination, ref key, ref overwrite, ref deleteSource);

            Assert.Equal("abc", Encoding.UTF8.GetString(Decrypt(destination, "secret")));
            Assert.False(File.Exists(source));
        }

        [Fact]
        public void EncryptFile_ExistingDestinationWithoutOverwrite_IsLeftAlone()
        {
            string source = Path.Combine(mDir, "source.txt");
            string destination = Path.Combine(mDir, "dest.bin");
            File.WriteAllText(source, "abc");
            File.WriteAllText(destination, "old");
            string key = "k3y";
            bool overwrite = false, deleteSource = false;

            string status = new ZalnoLin.cDigSenEncrypt().EncryptFile(source, ref destination, ref key, ref overwrite, ref deleteSource);

            // Failure shows as a non-empty status, not an exception. The existing destination
            // keeps its old text.
            Assert.NotEqual("", status);
            Assert.Equal("old", File.ReadAllText(destination));
        }
    }
}
