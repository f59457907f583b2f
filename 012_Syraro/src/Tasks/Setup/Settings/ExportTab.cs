/*
 * Exposes export and email settings as properties that read and write straight through to
 * LocalCache.Instance.ExportInfo, so the tab holds no state of its own and every reader sees the
 * shared cache. Two properties convert on the way through: the SMTP password is stored encrypted
 * and decrypted on read, and the SMTP port is stored as an int but exposed as text.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using Integral.Common.Persistence;
using System.Windows;
using JpegExportAPI;


namespace Syraro.Tasks.Setup.Settings {
    internal class ExportTab : TabPageBase {
        /// <summary>
        /// Key handed to both Utils.Encrypt and Utils.Decrypt for the SMTP password; passwords
        /// already in the cache were written with this key, so changing it breaks reading them
        /// back.
        /// </summary>
        private const string CRYPT_KEY = "CRYPT_KEY_PLACEHOLDER";

        public ExportTab() : base() { }

        public string AlarmExportPath {
            get { return LocalCache.Instance.ExportInfo.AlarmExportPath; }
            set { LocalCache.Instance.ExportInfo.AlarmExportPath = value; }
        }

        public bool UsingAdvancedEmail
        {
            get { return LocalCache.Instance.ExportInfo.UsingAdvancedEmail; }
            set { LocalCache.Instance.ExportInfo.UsingAdvancedEmail = value; }
        }

        public string SmtpPassword
        {
            // The cache holds only the encrypted form, and each read decrypts it anew, so callers
            // never see the stored text.
            get { 
                string password = LocalCache.Instance.ExportInfo.SmtpPassword;
                password = Utils.Decrypt(password, CRYPT_KEY);
                return password;
            }
            // Encrypts before storing, so the plain password is never written to the cache.
            set { 
                    string password = value; 
                    password = Utils.Encrypt(password, CRYPT_KEY);
                    LocalCache.Instance.ExportInfo.SmtpPassword = password; 
                }
        }

        public string EmailTo
        {
            get { return LocalCache.Instance.ExportInfo.EmailTo; }
            set { LocalCache.Instance.ExportInfo.EmailTo = value; }
        }

        public string EmailFrom
        {
            get { return LocalCache.Instance.ExportInfo.EmailFrom; }
            set { LocalCache.Instance.ExportInfo.EmailFrom = value; }
        }

        public string EmailSubject
        {
            get { return LocalCache.Instance.ExportInfo.EmailSubject; }
            set { LocalCache.Instance.ExportInfo.EmailSubject = value; }
        }

        public string EmailBody
        {
            get { return LocalCache.Instance.ExportInfo.EmailBody; }
            set { LocalCache.Instance.ExportInfo.EmailBody = value; }
        }

        public string SmtpServer
        {
            get { return LocalCache.Instance.ExportInfo.SmtpServer; }
            set { LocalCache.Instance.ExportInfo.SmtpServer = value; }
        }

        public string SmtpPort
        {
            get
            {
                // The int is turned into text on every read so the port can be handled as a string
                // like the other fields.
                return LocalCache.Instance.ExportInfo.SmtpPort.ToString();
            }
            set 
            {
                // Text that does not parse as an int, such as "abc" or "", is ignored and the
                // earlier port stays; "587" stores 587.
                int port;
                if (int.TryParse(value, out port))
                    LocalCache.Instance.ExportInfo.SmtpPort = port;
            }
        }

        public string SmtpUser
        {
            get { return LocalCache.Instance.ExportInfo.SmtpUser; }
            set { LocalCache.Instance.ExportInfo.SmtpUser = value; }
        }
    }
}
