/*
 * Wraps one downloadable update. It builds a local file name from its UpdateInfo, downloads the
 * PATH address with a lazily created WebClient, and re-raises the client's progress and completion
 * events with itself as sender. StartDownloadAsync only starts when no client exists and IsValid
 * holds, so SaveToPath must be set first. The completion handler tears the client down before
 * raising DownloadFileCompleted, which lets the item be started again. Equality and hashing use
 * the product name and PATH, so items can serve as dictionary keys.
 */
using System;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Syraro.Tasks.Update
{
    public class UpdateItem
    {
        public enum Tags
        {
            NOTES,
            SYSTEM
        }

        /// <summary>
        /// Stays null until the Client property is first read, and is set back to null after each
        /// completion, so a non-null value means a download has been started and not yet finished.
        /// </summary>
        private WebClient _webClient = null;
        private string _saveToPath = string.Empty;

        public event AsyncCompletedEventHandler DownloadFileCompleted;
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        #region Public Properties
        public bool HasCancelled { get; private set; }
        public UpdateInfo Info { get; private set; }
        public string SaveToPath
        {
            get
            {
                // With no folder set, the getter returns an empty string, and IsValid treats that
                // as invalid.
                string savingTo = string.Empty;
                if (!string.IsNullOrEmpty(_saveToPath))
                {

                    // Drops every character that is not an ASCII letter, e.g. "Foo Bar 2!" becomes
                    // "FooBar".
                    string friendlyName = Regex.Replace(Info.FriendlyProductName, "[^a-zA-Z]", string.Empty);
                    // E.g. folder "C:\Dl", name "FooBar", VERSION "1.2" and a PATH ending in
                    // "pkg.zip" give "C:\Dl\FooBar_1.2.zip"; Path.GetExtension keeps the dot.
                    savingTo = string.Format("{0}\\{1}_{2}{3}", _saveToPath, friendlyName, Info.Info[UpdateInfo.XmlTag.VERSION], Path.GetExtension(Info.Info[UpdateInfo.XmlTag.PATH]));
                }

                return savingTo;
            }
            set
            {
                _saveToPath = value;
            }
        }

        /// <summary>
        /// Determines if the Update has all required parameters
        /// for successful executing DownloadStart()
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool valid = true;
                valid = valid && Info != null;
                // The && short-circuits, so SaveToPath, whose getter reads Info, is not evaluated
                // when Info is null.
                valid = valid && SaveToPath != string.Empty;
                return valid;
            }
        }
        private WebClient Client
        {
            get
            {
                // The handlers are attached only when the client is created, so each client
                // forwards its events exactly once.
                if (_webClient == null)
                {
                    _webClient = new WebClient();
                    _webClient.DownloadFileCompleted += CompletedDownloadingFile;
                    _webClient.DownloadProgressChanged += ChangedDownloadProgress;
                }

                return _webClient;
            }
        } 
        #endregion

        /// <summary>
        /// Required for any creating Updates
        /// </summary>
        private UpdateItem()
        {
            Info = null;
            // Goes through the property setter, so the stored folder is empty until a caller
            // assigns one.
            SaveToPath = string.Empty;
            HasCancelled = false;
        }

        /// <summary>
        /// Create an Update that the Updater allows to be used
        /// </summary>
        public UpdateItem(UpdateInfo info)
            : this()
        {
            // A null info is rejected here, so every public instance has a non-null Info, which
            // the other members read without checks.
            if (info == null) throw new ArgumentException("You must pass in valid update parameters");

            Info = info;
        }

        /// <summary>
        /// Tells client to Start the download
        /// </summary>
        public void StartDownloadAsync()
        {
            // Because a client already exists during a running download, a second call does
            // nothing until the completion handler clears it.
            if (_webClient == null && IsValid)
            {
                Client.DownloadFileAsync(new Uri(Info.Info[UpdateInfo.XmlTag.PATH]), SaveToPath);
                HasCancelled = false;
            }
        }

        /// <summary>
        /// Cancels current download
        /// </summary>
        public void CancelDownload()
        {
            if (_webClient != null && _webClient.IsBusy)
            {
                _webClient.CancelAsync();
                // The flag lets completion subscribers tell a cancelled download apart from a
                // finished one.
                HasCancelled = true;
            }
        }

        /// <summary>
        /// Unsubscribes, disposes and nulls the client. A new delegate built from the same method
        /// compares equal to the one added, so the removal works. After this, StartDownloadAsync
        /// can create a fresh client.
        /// </summary>
        private void Dispose()
        {
            if (_webClient != null)
            {
                _webClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(CompletedDownloadingFile);
                _webClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(ChangedDownloadProgress);
                _webClient.Dispose();
                _webClient = null;
            }
        }

        #region Custom Event Handlers
        private void CompletedDownloadingFile(object sender, AsyncCompletedEventArgs e)
        {
            // Clean-up runs before subscribers are notified, so a subscriber sees the item with no
            // client and could start it again.
            Dispose();
            if (DownloadFileCompleted != null)
                DownloadFileCompleted(this, e);
        }

        private void ChangedDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
        {
            if (DownloadProgressChanged != null)
                DownloadProgressChanged(this, e);
        } 
        #endregion

        #region Overrides hashcode and equals for Collection requirements
        /// <summary>
        /// Two items are equal when the other is a non-null UpdateItem with an Info whose product
        /// name and PATH match this one's by string value.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool equal = true;

            equal = equal && obj != null;
            equal = equal && obj is UpdateItem;
            equal = equal && (obj as UpdateItem).Info != null;
            equal = equal && ((obj as UpdateItem).Info.FriendlyProductName == Info.FriendlyProductName);
            equal = equal && ((obj as UpdateItem).Info.Info[UpdateInfo.XmlTag.PATH] == Info.Info[UpdateInfo.XmlTag.PATH]);

            return equal;
        }

        public override int GetHashCode()
        {
            // XOR of the same two fields that Equals compares, so equal items always hash alike.
            int hashCode = Info.FriendlyProductName.GetHashCode();
            hashCode ^= Info.Info[UpdateInfo.XmlTag.PATH].GetHashCode();
            return hashCode;
        } 
        #endregion
    }
}
