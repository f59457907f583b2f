namespace Syraro.Tasks
{
    using System;
    using System.Xml;
    using System.IO;
    using System.Diagnostics;
    using System.Security;
    using System.Security.Principal;

    /// <summary>
    /// Facilitates cache'ing necessary control point settings that describe systems we've been to
    /// </summary>
    public class ControlPointCache
    {
        /// <summary>
        /// Section in previous version of the builder where our XML file has been saving the information before. Needed only for migration
        /// purposes
        /// </summary>
        private static readonly string ControlPointSettingsOldPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Integral\\ControlPointCache.xml");

        /// <summary>
        /// Section where we're storing or plan to store xml file with control point cache
        /// </summary>
        private static readonly string ControlPointSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Dranetia\\ControlPointCache.xml");

        /// <summary>
        /// Helper DOM document for manipulating the XML.
        /// </summary>
        private XmlDocument controlPointXml;

        /// <summary>
        /// Contains the best namespace manager for XPath resolution
        /// </summary>
        private XmlNamespaceManager namespaceManager;
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlPointCache"/> class.
        /// Reads the control point cache from disk or creates it if it does not exist.
        /// </summary>
        public ControlPointCache()
        {
            // Reads from the same getCachePath location that Save() writes to, so loading and
            // saving use one file.
            this.LoadXml(this.getCachePath());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlPointCache"/> class.
        /// Reads the control point cache from disk or creates it if it does not exist.
        /// </summary>
        /// <param name="isDSServiceUser">true for a Windows user of the DSNVS service</param>
        public ControlPointCache(bool isDSServiceUser)
        {
            // Reads from the same getCachePath location that Save() writes to, so loading and
            // saving use one file.
            this.LoadXml(this.getCachePath());
        }
        #endregion
        #region Helper functions
        private string getCachePath()
        {
            string endUserPath = string.Empty;
            try
            {
                string currentUserWindowsName = WindowsIdentity.GetCurrent().Name;
                // A name with no backslash makes index 1 out of range, and the catch then returns
                // the legacy path.
                currentUserWindowsName = currentUserWindowsName.Split('\\')[1];
                endUserPath = ControlPointSettingsPath; 
                // Only the first occurrence is replaced. If the name text does not occur in the
                // path, the path is returned unchanged.
                endUserPath = ReplaceFirstInstance(endUserPath, currentUserWindowsName, "DSNVSUser");
                // always saving to DSNVSUser area to support service mode
                Trace.WriteLine("Control Point cache updated in location - " + endUserPath);
            }
            catch (Exception) 
            {
                // Any failure in the block above returns the legacy path, not the current one.
                endUserPath = ControlPointSettingsOldPath;
            }
            return endUserPath;
        }

        /// <summary>
        /// Replaces the first occurence of a substring.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <param name="find">The string to find.</param>
        /// <param name="replace">The replacement string.</param>
        /// <returns>The new string</returns>
        public string ReplaceFirstInstance(string source, string find, string replace)
        {
            // An empty find string gives index 0, so the replacement is put in front of the
            // source.
            int Place = source.IndexOf(find);
            return Place < 0 ? source : source.Substring(0, Place) + replace + source.Substring(Place + find.Length);
        }

        /// <summary>
        /// Builds an XPath string literal that is safe for any value.
        /// </summary>
        /// <param name="value">The value to quote.</param>
        /// <returns>The XPath literal expression</returns>
        private static string ToXPathLiteral(string value)
        {
            // XPath 1.0 string literals have no escape character, so the quote type the value
            // lacks is used as the delimiter.
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            // A value holding both quote types is split at each apostrophe. For example, a'b"c
            // becomes concat('a', "'", 'b"c').
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

        /// <summary>
        /// Helper function to load control points xml doc
        /// </summary>
        /// <param name="path">Path to the settings</param>
        protected void LoadXml(string path)
        {
            XmlDocument controlPointXMLdoc = new XmlDocument();
            // Stops external DTDs and entities from being fetched when a file from disk is loaded.
            controlPointXMLdoc.XmlResolver = null;
            // A file that exists but is not well-formed throws XmlException out of the
            // constructor. A missing file gets the template, which reaches disk only on Save.
            if (System.IO.File.Exists(path))
                controlPointXMLdoc.Load(path);
            else
                controlPointXMLdoc = this.CreateControlPointCache();
            
            this.ControlPointXml = controlPointXMLdoc;
                
            // Setup a generic namespace manager that can be used as needed
            this.NamespaceManager = new XmlNamespaceManager(controlPointXMLdoc.NameTable);
            // In XPath 1.0 an unprefixed name matches only elements in no namespace, so every
            // query uses the "default" prefix instead.
            this.NamespaceManager.AddNamespace(string.Empty, "http://schemas.vendor.example/2007/07/Persistence");
            this.NamespaceManager.AddNamespace("default", "http://schemas.vendor.example/2007/07/Persistence");
            // The "a" prefix matches the anyType entries under Systems.
            this.NamespaceManager.AddNamespace("a", "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
            this.NamespaceManager.AddNamespace("i", "http://www.w3.org/2001/XMLSchema-instance");
        }
        #endregion
        #region Control point save

        /// <summary>
        /// Call this method to have the configuration saved with the latest known settings.
        /// </summary>
        public void Save()
        {
            this.Save(getCachePath());
        }

        /// <summary>
        /// This method ignores the stored location and saves the controle point cache to
        /// the destination that you specify.
        /// </summary>
        /// <param name="path">the file that you wish to save the control point cache to.</param>
        public void Save(string path)
        {
            try
            {
                // XmlDocument.Save does not create missing folders, so the folder is created first.
                // Every failure is caught and ignored, so the caller gets no signal and the
                // in-memory document is kept.
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                this.ControlPointXml.Save(path);
            }
            catch (System.Exception)
            {
            } 
        }
        #endregion
        #region Helper members

        /// <summary>
        /// Gets or sets a helper document for editing.
        /// </summary>
        protected XmlDocument ControlPointXml
        {
            get { return this.controlPointXml; }
            set { this.controlPointXml = value; }
        }

        /// <summary>
        /// Contains the best namespace manager for XPath resolution
        /// </summary>
        protected XmlNamespaceManager NamespaceManager
        {
            get { return this.namespaceManager; }
            set { this.namespaceManager = value; }
        }
        /// <summary>
        /// The cache is stored in a new location since Vista.  We read from
        /// that location, or from the legacy location if data exists only there.
        /// </summary>
        public string ControlPointCachePath
        {
            get
            {
                // The current location wins unless only the legacy file exists.
                if (!File.Exists(ControlPointSettingsPath) && File.Exists(ControlPointSettingsOldPath))
                {
                    return ControlPointSettingsOldPath;
                }
                else
                {
                    return ControlPointSettingsPath;
                }
            }
        }

        #endregion
        #region Methods to manipulate the XML

        /// <summary>
        /// Adds a system to the list of those seen before
        /// </summary>
        /// <param name="name">The system name</param>
        /// <param name="ip">The system IP address</param>
        public void AddSystem(string name, string ip)
        {
            this.AddSystem(name, ip, "admin", "ENCRYPTED_DEFAULT_PASSWORD");
        }

        /// <summary>
        /// Adds a system to the list of those seen before
        /// </summary>
        /// <param name="name">The system name</param>
        /// <param name="ip">The system IP address</param>
        /// <param name="user">The user name</param>
        /// <param name="encryptedPassword">The encrypted password</param>
        public void AddSystem(string name, string ip, string user, string encryptedPassword)
        {
            try
            {
                XmlDocument controlPointXMLdoc = this.ControlPointXml;

                // Make it case insensitive, and search based on IP, then name
                XmlNode sysIpNode = controlPointXMLdoc.SelectSingleNode(string.Format("/default:ControlPointSettings/default:Systems/a:anyType[translate(default:IpAddress, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')={0}]", ToXPathLiteral(ip.ToLower())), this.NamespaceManager);
                // A match on IP, or on name below, returns without changes, so stored credentials
                // of an existing entry are never updated.
                if (sysIpNode != null)
                        return; // system is already in our list

                XmlNode sysNameNode = controlPointXMLdoc.SelectSingleNode(string.Format("/default:ControlPointSettings/default:Systems/a:anyType[translate(default:Name, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')={0}]", ToXPathLiteral(name.ToLower())), this.NamespaceManager);
                if (sysNameNode != null)
                        return; // system is already in our list
                
                XmlElement systems = controlPointXMLdoc.SelectSingleNode("/default:ControlPointSettings/default:Systems", this.NamespaceManager) as XmlElement;
                if (systems == null)
                {
                    XmlNode controlPoint = controlPointXMLdoc.SelectSingleNode("/default:ControlPointSettings", this.NamespaceManager);
                    if (controlPoint != null)
                    {
                        // Systems is created only when TimeFormat exists, and it is placed right
                        // after it to keep the template's element order.
                        systems = controlPointXMLdoc.CreateElement("Systems", this.NamespaceManager.LookupNamespace("default"));

                        // Find the TimeFormat element and put the systems in after it
                        XmlNode timeFormat = controlPoint.SelectSingleNode("./default:TimeFormat", this.NamespaceManager);
                        if (timeFormat != null)
                        {
                            controlPoint.InsertAfter(systems, timeFormat);
                        }
                        else
                        {
                            // With no TimeFormat, or no root element, nothing is added.
                            systems = null;
                        }
                    }
                }

                if (systems != null)
                {
                    // Declares the "a" prefix so the fragment below parses. The "i" prefix must
                    // already be in scope from the root, as the template declares it.
                    systems.SetAttribute("xmlns:a", this.NamespaceManager.LookupNamespace("a"));
                    // InnerXml += serializes the existing entries, appends the new one and
                    // reparses everything, so nodes taken from Systems earlier are detached.
                    // Unprefixed child elements take the namespace in scope, so default: queries
                    // find them. Escape turns A&B into A&amp;B, so values cannot break the markup.
                    systems.InnerXml += string.Format(
                                "<a:anyType i:type=\"System\"><Name>{0}</Name><Autoconnect>true</Autoconnect><IpAddress>{1}</IpAddress><TdPort>-1</TdPort><DvrPort>18772</DvrPort><SystemType>DigitalSENTRY</SystemType><Username>{2}</Username><Password>{3}</Password></a:anyType>",
                                SecurityElement.Escape(name), SecurityElement.Escape(ip), SecurityElement.Escape(user), SecurityElement.Escape(encryptedPassword));
                }
            }
            catch (XmlException)
            {
            } 
        }

        /// <summary>
        /// Removes the named system
        /// </summary>
        /// <param name="name">The name of the system to remove from cache</param>
        public void RemoveSystemByName(string name)
        {
            try
            {
                XmlDocument controlPointXMLdoc = this.ControlPointXml;

                // Make it case insensitive, and search based on name
                XmlNode sysNode = controlPointXMLdoc.SelectSingleNode(string.Format("/default:ControlPointSettings/default:Systems/a:anyType[translate(default:Name, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')={0}]", ToXPathLiteral(name.ToLower())), this.NamespaceManager);
                if (sysNode != null)
                {
                    // Only the first matching entry is removed, and no match leaves the document
                    // unchanged.
                    sysNode.ParentNode.RemoveChild(sysNode);
                }
            }
            catch (XmlException)
            {
            } 
        }

        /// <summary>
        /// Removes the specified system from our control point cache
        /// </summary>
        /// <param name="ip">The ip address to remove</param>
        public void RemoveSystemByAddress(string ip)
        {
            try
            {
                // Make it case insensitive, and search based on IP, not name
                XmlDocument controlPointXMLdoc = this.ControlPointXml;
                XmlNode sysNode = controlPointXMLdoc.SelectSingleNode(string.Format("/default:ControlPointSettings/default:Systems/a:anyType[translate(default:IpAddress, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')={0}]", ToXPathLiteral(ip.ToLower())), this.NamespaceManager);
                if (sysNode != null)
                {
                    // Same rule as above, matched on IpAddress: only the first matching entry is
                    // removed.
                    sysNode.ParentNode.RemoveChild(sysNode);
                }
            }
            catch (XmlException)
            {
            } 
        }

        /// <summary>
        /// Removes the old presets and replaces them with the young
        /// </summary>
        /// <param name="newPresets">The XML with the new preset information</param>
        public void RelplaceNamedPtzPresets(XmlNode newPresets)
        {
            try
            {
                XmlDocument controlPointXMLdoc = this.ControlPointXml;
                XmlNode oldPresets = controlPointXMLdoc.SelectSingleNode("/default:ControlPointSettings/default:NamedPtzPresets", this.NamespaceManager);

                // A node owned by another document cannot be inserted here. The deep import leaves
                // the caller's node untouched.
                newPresets = controlPointXMLdoc.ImportNode(newPresets, true);
                XmlNode parentNode = controlPointXMLdoc.DocumentElement;
                // ReplaceChild needs oldPresets to be a direct child of the root, which the XPath
                // above ensures. With no presets yet, the new ones are appended.
                if (oldPresets == null)
                    parentNode.AppendChild(newPresets);
                else
                    parentNode.ReplaceChild(newPresets, oldPresets);
            }
            catch (XmlException)
            {
            } 
        }

        /// <summary>
        /// Gets the named ptz presets element if it exists, or null.
        /// </summary>
        /// <returns>the XML node of the presets, or null</returns>
        public XmlNode GetNamedPtzPresets()
        {
            try
            {
                XmlDocument controlPointXMLdoc = this.ControlPointXml;
                XmlNode presets = controlPointXMLdoc.SelectSingleNode("/default:ControlPointSettings/default:NamedPtzPresets", this.NamespaceManager);
                // Returns the live node, not a copy. Edits change the cache and are written on the
                // next Save.
                return presets;
            }
            catch (XmlException)
            {
                // caught exception
            } 

            return null;
        }

        /// <summary>
        /// Creates the XmlDocument for our cache.
        /// </summary>
        /// <returns>The XmlDocument that we will save to disk.</returns>
        protected XmlDocument CreateControlPointCache()
        {
            // Element order is kept, and AddSystem places Systems after TimeFormat. The root
            // declares "i" but not "a", which AddSystem declares on Systems.
            string xml = @"<ControlPointSettings xmlns=""http://schemas.vendor.example/2007/07/Persistence"" xmlns:i=""http://www.w3.org/2001/XMLSchema-instance"">
                    <Version>1.1.0.0</Version><TimeFormat>ClientLocalTime</TimeFormat>
                    <Systems /><Groups /><Tours /><OSDSettings /></ControlPointSettings>";

            XmlDocument controlPointSettings = new XmlDocument();
            controlPointSettings.LoadXml(xml);
            return controlPointSettings;
        }
        #endregion
    }
}
