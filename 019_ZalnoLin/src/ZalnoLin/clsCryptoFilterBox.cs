using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace ZalnoLin
{
    /// <summary>
    /// Encrypts a file with a password, reporting the share done through FileProgress. The output
    /// is a random salt, a random IV, then the data in AES-256 (CBC, PKCS7), with the key made from
    /// the password and the salt by PBKDF2 (SHA-1, 10000 rounds).
    /// </summary>
    [ProgId("clsCryptoFilterBox_NET.clsCryptoFilterBox")]
    public class clsCryptoFilterBox
    {
        public delegate void FileProgressEventHandler(ref float sngPercentage);

        /// <summary>
        /// Raised after each block is written with the percentage of the source read so far; the
        /// last one is 100, and an empty file raises 100 once.
        /// </summary>
        public event FileProgressEventHandler FileProgress;

        private const int BLOCK_SIZE = 4096;
        private const int SALT_SIZE = 16;
        private const int KEY_ROUNDS = 10000;

        private string mstrPassword = "";

        public string Password
        {
            set
            {
                mstrPassword = value ?? "";
            }
        }

        public void EncryptFile(string astrSourceFile, string astrDestinationFile)
        {
            byte[] salt = new byte[SALT_SIZE];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(salt);
            }
            using (var keyMaker = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(mstrPassword), salt, KEY_ROUNDS))
            using (Aes aes = Aes.Create())
            using (var source = new FileStream(astrSourceFile, FileMode.Open, FileAccess.Read))
            using (var destination = new FileStream(astrDestinationFile, FileMode.Create, FileAccess.Write))
            {
                aes.Key = keyMaker.GetBytes(32);
                aes.GenerateIV();
                destination.Write(salt, 0, salt.Length);
                destination.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(destination, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    long total = source.Length;
                    long done = 0;
                    byte[] buffer = new byte[BLOCK_SIZE];
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        crypto.Write(buffer, 0, read);
                        done += read;
                        RaiseProgress(100f * done / total);
                    }
                    if (total == 0)
                    {
                        RaiseProgress(100f);
                    }
                }
            }
        }

        private void RaiseProgress(float sngPercentage)
        {
            FileProgressEventHandler handler = FileProgress;
            if (handler != null)
            {
                handler(ref sngPercentage);
            }
        }
    }
}
