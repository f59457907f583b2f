/*
 * Checks a remote XML manifest for newer versions of the registered products, either on a timer or
 * on demand. Callers register UpdateReqItem entries, then call StartTimer or ForceCheckUpdate.
 * Each check runs on a thread-pool thread against a copy of the list and downloads the manifest
 * once. It reads each item's path and version by XPath and raises UpdateFound for every item whose
 * manifest version is newer than its InstalledVersion. AllUpdatesFound follows once at the end of
 * the check, also when the download failed, and handlers run off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;

namespace Syraro.Tasks.Update
{
    /// <summary>
    /// This entire class is what gets run to check an update request
    /// Basically everything comes from UPDATE_XML, a master XML file on the master server
    /// it will show you the latest software for all systems/clients
    /// </summary>
    public class UpdateReq
    {
        private const string UPDATE_XML = "http://goo.gl/0OXzs";
        private const int INTERVAL_M = 10;
        private const int INTERVAL_S = 600;
        /// <summary>
        /// The timer's period: 600000 ms, or ten minutes between checks.
        /// </summary>
        private const int INTERVAL_MS = 600000;

        /// <summary>
        /// Fired when we find a single software update to a single product
        /// </summary>
        public event UpdateFoundHandler UpdateFound;
        public delegate void UpdateFoundHandler(object sender, UpdateInfo updateInfo);
        /// <summary>
        /// Fired when we find any updates at all for software on a system
        /// </summary>
        public event AllUpdatesFoundHandler AllUpdatesFound;
        public delegate void AllUpdatesFoundHandler(object sender, bool updatesFound, bool useGui, bool foundXml);
        /// <summary>
        /// Basically, is this from automatic update checking or from a user-requested update check
        /// </summary>
        public bool UseGui { get; set; }

        /// <summary>
        /// Copied into every UpdateInfo this instance raises, so handlers can tell which requester
        /// found the update.
        /// </summary>
        public string Tag { get; set; }

        System.Threading.Timer _timer = null;
        List<UpdateReqItem> _updateReqItems = new List<UpdateReqItem>();

        public void AddReqItem(UpdateReqItem updateReqItem)
        {
            // Null entries and entries already in the list, as judged by List.Contains, are
            // ignored.
            if (updateReqItem != null && !_updateReqItems.Contains(updateReqItem))
                _updateReqItems.Add(updateReqItem);
        }

        public void ClearReqItems()
        {
            // The timer is stopped before the list is emptied, so no scheduled check starts on the
            // cleared list; a check already running works on its own copy.
            StopTimer();
            _updateReqItems.Clear();
        }

        public void StartTimer()
        {
            // Only one timer exists at a time, so a second call leaves the running schedule
            // unchanged. The first check runs after 60000 ms (one minute), then every INTERVAL_MS,
            // and each tick takes a fresh copy of the current list.
            if (_timer == null)
                _timer = new System.Threading.Timer(obj =>
                    GetUpdateInfo(new List<UpdateReqItem>(_updateReqItems)),
                    null, 1000 * 60, INTERVAL_MS);
        }

        public void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// force a check
        /// </summary>
        public void ForceCheckUpdate()
        {
            // spawn a seperate thread to check for an update.
            List<UpdateReqItem> items = new List<UpdateReqItem>(_updateReqItems);
            // The worker reads the copy taken above, not the live list.
            System.Threading.ThreadPool.QueueUserWorkItem(GetUpdateInfo, items);
        }

        /// <param name="updateReqItemsObj">List<UpdateReqItem>. Passed by value in case ClearReqItems(); is called while checking for updates</param>
        private void GetUpdateInfo(object updateReqItemsObj)
        {
            List<UpdateReqItem> updateReqItems = (List<UpdateReqItem>)updateReqItemsObj;

            bool updatesFound = false;
            // One download serves every item; a null document means the manifest could not be
            // fetched or parsed.
            XmlDocument doc = GetXmlDocument();
            bool foundXml = doc != null;
            // UseGui is read once, so the flag reported at the end is the one in force when the
            // check began.
            bool useGui = UseGui;

            if (foundXml)
            {
                foreach (UpdateReqItem updateReqItem in updateReqItems)
                {
                    string updateVersion;
                    string path;

                    // Items whose path or version node is missing from the manifest are skipped
                    // without raising an event.
                    if(!GetUpdateParameters(doc, updateReqItem, out updateVersion, out path))
                        continue;

                    if(!IsNewerVersion(updateReqItem.InstalledVersion, updateVersion))
                        continue;
                    
                    updatesFound = true;

                    Dictionary<UpdateInfo.XmlTag, string> updateInfo = new Dictionary<UpdateInfo.XmlTag, string>{
                        {UpdateInfo.XmlTag.PATH,path},
                        {UpdateInfo.XmlTag.VERSION,updateVersion},
                        {UpdateInfo.XmlTag.PRODUCT,updateReqItem.Product},
                        {UpdateInfo.XmlTag.SYSTEM,updateReqItem.System}
                    };
                    UpdateInfo info = new UpdateInfo
                    {
                        Info = updateInfo,
                        FriendlyProductName = updateReqItem.FriendlyProductName,
                        Tag = Tag,
                    };

                    // we found an updated version
                    OnUpdateFound(info);
                }
            }

            // Raised even when no manifest was found, with foundXml and updatesFound both false,
            // so listeners learn that the check ended.
            OnAllUpdatesFound(foundXml, useGui, updatesFound);
        }

        private void OnAllUpdatesFound(bool foundXml, bool useGui, bool updatesFound)
        {
            if (AllUpdatesFound != null)
                AllUpdatesFound(this, updatesFound, useGui, foundXml);
        }

        private void OnUpdateFound(UpdateInfo updateInfo)
        {
            if (UpdateFound != null)
                UpdateFound(this, updateInfo);
        }

        private static bool GetUpdateParameters(XmlDocument doc, UpdateReqItem updateReqItem, out string updateVersion, out string path)
        {
            path = doc.SelectSingleNode(updateReqItem.UpdatePath).Try(node => node.InnerText);
            updateVersion = doc.SelectSingleNode(updateReqItem.UpdateVersion).Try(node => node.InnerText);

            // True only when both values were found; the XPath strings come from the item, filled
            // with its System and Product.
            return(path != null && updateVersion != null);
        }

        private static XmlDocument GetXmlDocument()
        {
            try
            {
                WebClient wc = new WebClient();
                Stream stream = wc.OpenRead(UPDATE_XML);

                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the document.
                doc.XmlResolver = null;

                doc.Load(stream);

                return doc;
            }
            catch (XmlException)
            {
                // Only XML and network failures turn into null; any other exception leaves this
                // method.
                return null;
            }
            catch (WebException)
            {
                return null;
            }
        }

        private bool IsNewerVersion(string localVersion, string acquiredVersion)
        {
            try
            {
                Version local = new Version(localVersion);
                Version acquired = new Version(acquiredVersion);
                return acquired > local;
            }
            catch (ArgumentException)
            {
                // A null or malformed version string counts as not newer, so that item is skipped.
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }
}
