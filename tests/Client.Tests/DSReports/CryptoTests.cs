using Dranetia.DSReports;
using Xunit;

namespace Client.Tests.DSReports
{
    public class CryptoTests
    {
        [Theory]
        [InlineData("secret")]
        [InlineData("")]
        public void EncryptThenDecrypt_GivesTheTextBack(string text)
        {
            string encrypted = Crypto.Encrypt(text, Crypto.PASSWORD);

            // The same text always encrypts to the same value; empty text stays empty.
            Assert.Equal(encrypted, Crypto.Encrypt(text, Crypto.PASSWORD));
            Assert.Equal(text == "", encrypted == text);
            Assert.Equal(text, Crypto.Decrypt(encrypted, Crypto.PASSWORD));
        }
    }
}
