/*
 * Encrypts and decrypts password strings with TripleDES, under either the built-in key and IV or
 * caller-supplied ones, and computes a one-way SHA-1 hash. Encryption turns UTF-8 text into
 * ciphertext bytes, which can then be Base64-encoded into a string. Decryption reverses those
 * steps, so it needs the same key and IV and the matching encode/decode pair. Null input gives
 * null rather than an exception on the encrypt, encode and decrypt paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

namespace Integral.Common.Password
{
    public static class PasswordUtility
    {
        // Placeholder values; supply the deployment key and IV
        private static byte[] Key = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
        private static byte[] IV = { 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// Returns the static array itself, so a caller that writes into it changes the key used by
        /// every default-key call.
        /// </summary>
        public static byte[] DefaultKey { get { return Key; } }
        public static byte[] DefaultIV { get { return IV; } }

        public static byte[] GenerateNewKey
        {
            get
            {
                // Each read creates a new provider and returns a new random key, 24 bytes at
                // TripleDES's default 192-bit key size.
                byte[] key = null;
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                if (des != null)
                {
                    des.GenerateKey();
                    key = new byte[des.Key.Length];
                    des.Key.CopyTo(key, 0);
                }
                return key;
            }
        }
        public static byte[] GenerateNewIV
        {
            get
            {
                // Each read returns a new random 8-byte IV, matching TripleDES's 64-bit block.
                byte[] iv = null;
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                if (des != null)
                {
                    des.GenerateIV();
                    iv = new byte[des.IV.Length];
                    des.IV.CopyTo(iv, 0);
                }
                return iv;
            }
        }
        public static byte[] EncryptPassword(string password)
        {
            return EncryptPassword(password, DefaultKey, DefaultIV);
        }
        public static byte[] EncryptPassword(string password, byte[] key, byte[] iv)
        {
            if (password == null)
                return null;

            // Create an encryptor
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // FlushFinalBlock pads the last block, so the ciphertext is the UTF-8 length rounded
            // up to the next multiple of 8: 5 bytes become 8, and 8 bytes become 16. ms.ToArray
            // still works after the CryptoStream has closed ms.
            using (CryptoStream encryptor = new CryptoStream(ms, (new TripleDESCryptoServiceProvider()).CreateEncryptor(key, iv), CryptoStreamMode.Write))
            {
                // Encrypt the data
                UTF8Encoding encoder = new UTF8Encoding();
                byte[] bytes = encoder.GetBytes(password);
                encryptor.Write(bytes, 0, bytes.Length);
                encryptor.FlushFinalBlock();
            }

            return ms.ToArray();
        }


        public static string EncryptAndEncodePassword(string password, byte[] key, byte[] iv)
        {
            byte[] encryptedPassword = EncryptPassword(password, key, iv);
            if (encryptedPassword != null)
                return Convert.ToBase64String(encryptedPassword);
            return null;
        }


        public static string DecryptPassword(byte[] encryptedPassword)
        {
            return DecryptPassword(encryptedPassword, DefaultKey, DefaultIV);
        }
        public static string DecryptPassword(byte[] encryptedPassword, byte[] key, byte[] iv)
        {
            string password = null;
            if (encryptedPassword != null)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream(encryptedPassword);
                using (CryptoStream decryptor = new CryptoStream(ms, (new TripleDESCryptoServiceProvider()).CreateDecryptor(key, iv), CryptoStreamMode.Read))
                {
                    // The buffer is sized to the ciphertext, which is never shorter than the
                    // plaintext, so its unfilled tail stays zero. For example, 8 bytes holding 5
                    // plaintext bytes decode to 5 characters plus 3 '\0', and the TrimEnd below
                    // removes them.
                    byte[] decryptedBytes = new byte[encryptedPassword.Length];
                    decryptor.Read(decryptedBytes, 0, decryptedBytes.Length);

                    // Convert the binary data to a string
                    UTF8Encoding encoder = new UTF8Encoding();
                    password = encoder.GetString(decryptedBytes);
                }

                // Remove any trailing characters
                if (password != null)
                    password = password.TrimEnd(new char[] { '\0' });
            }
            return password;
        }
        public static string DecodeAndDecryptPassword(string encryptedPassword, byte[] key, byte[] iv)
        {
            if (encryptedPassword == null)
                return null;

            // Throws FormatException when the text is not valid Base64.
            byte[] convertedPassword = Convert.FromBase64String(encryptedPassword);
            return DecryptPassword(convertedPassword, key, iv);
        }
        #region One way hashing
        public static string GetPasswordHash(string pPassword)
        {
            HashAlgorithm sha = new SHA1Managed();
            // Encoding.Default depends on the platform's default code page, so the same password
            // can hash differently across machines. BitConverter.ToString gives uppercase hex
            // pairs joined by hyphens, 59 characters for SHA-1's 20 bytes.
            byte[] bPassword = System.Text.Encoding.Default.GetBytes(pPassword);
            byte[] bHashedPassword = sha.ComputeHash(bPassword);
            return BitConverter.ToString(bHashedPassword);
        }
        #endregion

    }
}
