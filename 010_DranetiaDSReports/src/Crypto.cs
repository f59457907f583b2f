namespace Dranetia.DSReports
{
    /// <summary>
    /// Encrypts the passwords kept in the report settings file (012 writes them, this program
    /// reads them back and writes them into the intermediate XML). Hands on to the maker's string
    /// encryption in this tree, JpegExportAPI.Utils.Encrypt/Decrypt (020): the same text and key
    /// always give the same Base64 text; an empty text stays as it is.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// Placeholder: the product's key is found nowhere in the tree.
        /// </summary>
        public const string PASSWORD = "<PASSWORD>";

        public static string Encrypt(string clearText, string password)
        {
            return JpegExportAPI.Utils.Encrypt(clearText, password);
        }

        public static string Decrypt(string cipherText, string password)
        {
            return JpegExportAPI.Utils.Decrypt(cipherText, password);
        }
    }
}
