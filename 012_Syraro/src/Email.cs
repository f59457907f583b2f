/*
 * Sends an email described by an EmailParams object, either by opening the system's default mail
 * handler through a mailto URI or by sending directly through an SMTP server. SendEmail picks the
 * route from UseDefaultMailClient. The SMTP route copies each attachment into the temp folder
 * under a unique name, attaches the copies, sends, and then deletes them. The mailto route cannot
 * attach files, so it lists the attachment paths in a notice placed before the body. Failures on
 * the SMTP route are only logged and are not reported to the caller.
 */
using System;
using System.Net.Mail;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web;
using System.IO;
using System.Text.RegularExpressions;

using Integral.ErrorHandler;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using JpegExportAPI;

namespace Syraro
{
    /// <summary>
    /// Utility class to send email.
    /// </summary>
    class Email
    {
        #region Public methods
        /// <summary>
        /// Send email using the given parameters
        /// </summary>
        /// <param name="p">Email parameters</param>
        public static void SendEmail(EmailParams p)
        {
            // A null parameter object is ignored and nothing is sent.
            if (p == null)
                return;

            // The EmailParams constructor sets this to true, so a caller must turn it off to use
            // SMTP.
            if (p.UseDefaultMailClient)
                SendEmailDefault(p);
            else
                SendEmailViaSmtp(p);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Send an e-mail message through an SMTP server.
        /// </summary>
        /// <param name="p">Email parameters</param>
        static void SendEmailViaSmtp(EmailParams p)
        {
            // Get temp names to use for the attachments which may have duplicate filenames
            List<string> tempAttachments = new List<string>();
            // The copying runs before the try block, so a failing copy propagates out of SendEmail
            // and nothing is sent or cleaned up.
            foreach (string source in p.Attachments)
            {
                // TempPath gives each copy a file name not yet used in the temp folder, so two
                // sources with the same name from different folders do not collide.
                string dest = TempPath(source); 
                System.IO.File.Copy(source, dest); 
                tempAttachments.Add(dest);
            }

            // The caller's EmailParams now lists the temp copies rather than the originals, and
            // those copies are deleted at the end of this method.
            p.Attachments = tempAttachments;

            MailMessage mail = new MailMessage();
            try
            {
				string from = Regex.Replace(p.EmailFrom, @"\s", String.Empty);  
                string to = Regex.Replace(p.EmailTo, @"\s", String.Empty);
                // The stored password is decrypted here and used only for the network credential
                // below.
                string decrypted = Utils.Decrypt(p.SmtpPassword, "<smtp-password-key>");
                SmtpClient smtpClient = new SmtpClient(p.SmtpServer);
                mail.From = new MailAddress(from);
                // EmailTo can be comma separated list of email addresses
                string[] addrs = to.Split(',');
                foreach (string addr in addrs)
                    mail.To.Add(addr);
                mail.Subject = p.EmailSubject;
                mail.Body = p.EmailBody;
                // Add attachments
                foreach (string filename in p.Attachments)
                {
                    // Each attachment is created from a temp copy, not from the caller's original
                    // file.
                    Attachment attach = new Attachment(filename);
                    mail.Attachments.Add(attach);
                }
                smtpClient.Port = p.SmtpPort;
                smtpClient.Credentials = new System.Net.NetworkCredential(p.SmtpUser, decrypted);
                // Send throws on any SMTP failure, and the catch below handles it.
                smtpClient.Send(mail);
                // Disposing the message also disposes its attachments, which releases the temp
                // copies before they are deleted below.
                mail.Dispose();
            }
            catch (Exception e)
            {
                // Only the message text is logged, and the caller gets no signal that sending
                // failed.
                ErrorDebug.DebugMsg(e.Message);
                mail.Dispose();
            }

            // Delete the copied (renamed) attachments if need to
            foreach (string path in p.Attachments)
            {
                // This runs after both a successful send and a caught failure, so the temp copies
                // do not remain.
                System.IO.File.Delete(path); 
            }
        }

        /// <summary>
        /// Send an e-mail message with default mail client.
        /// </summary>
        /// <param name="p">Email parameters</param>
        static void SendEmailDefault(EmailParams p)
        {
            string notice = string.Empty;
            // The notice is built only when there are attachments, and it holds the full paths as
            // the caller gave them.
            if (p.Attachments.Count > 0)
            {
                notice = string.Format("{0}\n\n", Syraro.Properties.Resources.Email_IncludeNotice);
                foreach (string att in p.Attachments)
                    notice += string.Format("{0}\n", att);
                notice += "\n";
            }
            // Only the addresses, subject and body go into the URI; the notice is escaped
            // separately and placed in front of the body text.
            string mailto = string.Format("mailto:{0}?subject={1}&body={2}{3}", Regex.Replace(p.EmailTo, @"\s", String.Empty), Uri.EscapeDataString(p.EmailSubject), Uri.EscapeDataString(notice), Uri.EscapeDataString(p.EmailBody)); 
			ProcessStartInfo emailSi = new ProcessStartInfo();
			// Shell execute is needed so that a mailto URI is opened by its registered handler
			// instead of being run as a program.
			emailSi.UseShellExecute = true;
			emailSi.FileName = mailto;
			Process emailProc = Process.Start(emailSi);
			// Process.Start can return null when no new process is started; otherwise this call
			// blocks until the mail client exits.
			if (emailProc != null)
				emailProc.WaitForExit();
        }

        /// <summary>
        /// Changes the file name if it already exits.
        /// </summary>
        /// <param name="originalFilename">The original filename.</param>
        /// <returns>The new filename, if needed.</returns>
        static string TempPath(string originalFilename)
        {
            // Only the file name is kept, so every copy lands directly in the temp folder.
            originalFilename = Path.GetFileName(originalFilename); 

            // Separate the filename into a name and extension.
            string name = Path.GetFileNameWithoutExtension(originalFilename); 
            string extension = Path.GetExtension(originalFilename); 

            string result = Path.Combine(Path.GetTempPath(), originalFilename);
            // For example, if report.pdf already exists in the temp folder, the loop tries
            // report2.pdf, then report3.pdf, and so on, returning the first free name.
            if (System.IO.File.Exists(result) == true)
            {
                for (uint counter = 2; counter < uint.MaxValue; counter++)
                {
					// Combine into a path and test for existence.
                    string path = string.Format("{0}{1}{2}{3}", Path.GetTempPath(), name, counter, extension); 
                    // Test for existence.
                    if (System.IO.File.Exists(path) == false)
                    {
                        result = path;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion

        #region Nested Class: EmailParams
        internal class EmailParams
        {
			public EmailParams()
			{ 
				// Every string defaults to empty and the list to an empty list, so the send
				// methods never meet null values from a freshly made object.
				UseDefaultMailClient = true; 
				SmtpServer = string.Empty; 
				SmtpPort = 0; 
				SmtpUser = string.Empty; 
				SmtpPassword = string.Empty; 
				EmailTo = string.Empty; 
				EmailFrom = string.Empty; 
				EmailSubject = string.Empty; 
				EmailBody = string.Empty; 
				Attachments = new List<string>(); 
			}
			public bool UseDefaultMailClient { get; set; } 
            public string SmtpServer { get; set; } 
            public int SmtpPort { get; set; }					
            public string SmtpUser { get; set; }      
            public string SmtpPassword { get; set; } 
            public string EmailTo { get; set; } 
            public string EmailFrom { get; set; } 
            public string EmailSubject { get; set; } 
            public string EmailBody { get; set; } 
            public List<string> Attachments { get; set; } 
        }
        #endregion
    }
}
