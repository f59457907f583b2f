using System;
using System.IO;
using System.Collections.Generic;

using System.Xml;
using Dranetia.DSReports.Reports;

namespace Dranetia.DSReports
{
    class XmlUtility
    {
        #region Public Static Methods

        private static XmlUtility _xmlUtility;

        public static XmlUtility Instance
        {
            get
            {
                // The instance is created lazily on first use, with no locking.
                if (_xmlUtility == null)
                {
                    _xmlUtility = new XmlUtility();
                }

                return _xmlUtility;
            }
        }

        #endregion Public Static Methods

        
        #region Initialization
        
        /// <summary>
        /// These strings must match the element names in the settings file exactly, including case,
        /// because lookups compare with ==.
        /// </summary>
        private void InitXmlTags()
        {
            // Types
            Tags.Add(Tag.ConfigReport, "configurationreport");
            Tags.Add(Tag.ActivityReport, "activityreport");
            Tags.Add(Tag.CameraUsageReport, "camerausagereport");
            Tags.Add(Tag.ZoneVauReport, "zonevaureport");
            Tags.Add(Tag.CameraSnapShotReport, "camerasnapshotreport");

            // Basics
            Tags.Add(Tag.Reports, "reports");
            Tags.Add(Tag.Ip, "ip");
            Tags.Add(Tag.Username, "username");
            Tags.Add(Tag.Password, "password");
            Tags.Add(Tag.Server, "server");
            Tags.Add(Tag.SystemName, "systemname");
            Tags.Add(Tag.Destination, "destination");
            Tags.Add(Tag.Format, "format");
            Tags.Add(Tag.Name, "name");
            Tags.Add(Tag.Description, "description");
            Tags.Add(Tag.StartTime, "starttime");
            Tags.Add(Tag.EndTime, "endtime");
            Tags.Add(Tag.Options, "options");
            Tags.Add(Tag.Style, "style");
            Tags.Add(Tag.WinAuth, "usewinauth");
            Tags.Add(Tag.SeparateFiles, "separatefiles"); 
        }

        #endregion // Initialization

        #region Fields

        public Dictionary<Tag, String> Tags = new Dictionary<Tag,String>();

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// The constructor is private, so the tag table is filled once per instance. Dictionary.Add
        /// throws if the same Tag is added twice.
        /// </summary>
        private XmlUtility()
        {
            InitXmlTags();
        }

        #endregion // Constructors

       
        #region Properties

        public string XmlPath
        {
            get
            {
                // The path is the ApplicationData folder plus Dranetia\DSReports.xml, resolved
                // again on every call.
                String path = String.Format("{0}\\Dranetia\\DSReports.xml", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                DirectoryInfo directory = Directory.GetParent(path);
                // Reading this property creates the Dranetia folder as a side effect, so a later
                // save into it does not fail.
                if (!directory.Exists)
                {
                    Directory.CreateDirectory(directory.FullName);
                }

                return path;
            }
        }

        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// Parses an XML file into a report manager class
        /// </summary>
        /// <param name="filePath"></param>
        public ReportManager Import(String filePath)
        {
            ReportManager manager = null;
            // A missing file, or malformed XML, gives null rather than an empty manager. Callers
            // must check for null.
            if (File.Exists(filePath))
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while the file
                // loads.
                document.XmlResolver = null;
                try
                {
                    document.Load(filePath);
                    manager = Import(document);
                }
                catch (XmlException)
                {
                    // Swallowed
                }
            }
            return manager;
        }

        #endregion // Public Methods

        #region Private Methods

            /// <summary>
            /// Takes an XML document that CONTAINS a collection of reports that conform to the engine,
            /// and then creates and initializes those reports.  Once complete, it adds the collection
            /// to our list to process.
            /// </summary>
            /// <param name="document"></param>
            /// <returns></returns>
            public ReportManager Import(XmlDocument document)
            {
                // The descendant axis finds the first reports element at any depth, in document
                // order. If the document has none this is null.
                XmlNode parent = GetSingleElement(document, Tag.Reports);
                if (parent == null)
                {
                    return null;
                }

                ReportManager manager = CreateReportManagerFromXml(document);

                string sepVal;

                
                foreach (XmlNode node in parent.ChildNodes)
                {
                    // This child is a setting rather than a report, so it is read here and skipped
                    // before the report lookup. Convert.ToBoolean accepts only "true" or "false",
                    // case-insensitive and with surrounding whitespace allowed; any other text
                    // throws a FormatException that the XmlException handler does not catch.
                    if (node.Name == "separatefiles")
                    {
                        sepVal = node.InnerXml.ToString();
                        manager.SeparateFiles = Convert.ToBoolean(sepVal);
                        continue;
                    }

                    // Child names that match no report tag, such as comments or text nodes, give
                    // null and are ignored.
                    Report report = GetReportType(node.Name);
                    if (report != null)
                    {
                        // A report whose InitXml throws is dropped quietly. Every other report in
                        // the file is still loaded, so a bad entry never ends the import.
                        try
                        {
                            report.InitXml(node);
                            manager.Reports.Add(report);
                        }
                        catch (Exception)
                        {
                        }
                    }               
                }
                
                return manager;
            }

            public ReportManager CreateReportManagerFromXml(XmlDocument document)
            {
                ReportManager manager = new ReportManager();
                
                return manager;
            }

            /// <summary>
            /// Returns an initialized report type based on the name
            /// </summary>
            /// <param name="name"></param>
            /// <returns></returns>
            private Report GetReportType(String reportName)
            {
                Report report = null;
                // A Tag with no entry in Tags would throw KeyNotFoundException here, so every
                // report tag must be registered in InitXmlTags.
                if (reportName == Tags[Tag.ConfigReport])
                {
                    report = new ConfigReport();
                }
                else if (reportName == Tags[Tag.ActivityReport])
                {
                    report = new ActivityReport();
                }
                else if (reportName == Tags[Tag.CameraUsageReport])
                {
                    report = new CameraUsageReport();
                }
                else if (reportName == Tags[Tag.ZoneVauReport])
                {
                    report = new ZoneVauReport();
                }
                else if (reportName == Tags[Tag.CameraSnapShotReport])
                {
                    report = new CameraSnapShotReport();
                }

                return report;
            }

            /// <summary>
            /// Gets a single element from a node, as long as the tag is known.
            /// </summary>
            /// <param name="node"></param>
            /// <param name="tag"></param>
            /// <returns></returns>
            public XmlNode GetSingleElement(XmlNode node, Tag tag)
            {
                // Only the first match in document order is returned, and it can come from any
                // depth under the node. This gives null when nothing matches.
                return node.SelectSingleNode(String.Format("descendant::{0}", Tags[tag]));
            }

            /// <summary>
            /// Returns the inner text of a node, along with the leading and trailing spaces.  If it does not exist, returns an empty
            /// string.
            /// </summary>
            /// <param name="node"></param>
            /// <param name="tag"></param>
            /// <returns></returns>
            public string GetDescendantInnerText(XmlNode node, Tag tag)
            {
                string result;
                // An element that exists but is empty also gives an empty string, so callers
                // cannot tell it apart from a missing one.
                XmlNode foundNode = node.SelectSingleNode(String.Format("descendant::{0}", Tags[tag]));
                
                // InnerText joins the text of all child nodes and keeps whitespace as it is.
                result = (foundNode == null) ? String.Empty : foundNode.InnerText;

                return result;
            }
        #endregion // Private Methods

        #region Internal Enumerations

        /// <summary>
        /// This enumeration defines the tags that are used to parse our report XML.  User-defined constants should not go here, 
        /// because they can be freely changed per report
        /// </summary>
        public enum Tag
        {
            // Types
            ConfigReport,
            ActivityReport,
            CameraUsageReport,
            ZoneVauReport,
            CameraSnapShotReport,

            // Basics
            Reports,        // Override from a user-defined report.
            Ip,             
            Username,
            Password,
            Server,
            Destination,    // Single and multiple destinations
            Format,
            Name,
            Description,
            SystemName,
            StartTime,
            EndTime,
            Options,        // For multi-value options
            Style,
            WinAuth,
            SeparateFiles
        }
        #endregion // Internal Enumerations
    }
}
