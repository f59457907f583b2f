/*
 * Reads an XML file of per-monitor settings into MonitorInfo, keyed by monitor number. Each entry
 * maps NUMBER, FULLSCREEN, GROUP and TOUR to strings. Only the filename constructor parses. A
 * missing file leaves the dictionary empty, and any load or parse exception stops the parse,
 * keeping only the monitors read before it.
 */
namespace Syraro
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;


    public class XmlCmdParser
    {
        public enum XmlElem
        {
            NUMBER,
            FULLSCREEN,
            GROUP,
            TOUR,
        }

        /// <summary> Gets or sets a dictionary that contains command line monitor XML information. </summary>
        public Dictionary<int, Dictionary<XmlElem, string>> MonitorInfo { get; set; }

        public XmlCmdParser()
        {
            this.MonitorInfo = new Dictionary<int, Dictionary<XmlElem, string>>();
            _xmlDocument = new XmlDocument();
            // With no resolver, external resources such as DTDs are not fetched while loading.
            _xmlDocument.XmlResolver = null;
        }

        public XmlCmdParser(string filename)
            : this()
        {
            if (File.Exists(filename))
            {
                try
                {
                    _xmlDocument.Load(filename);
                    PopulateMonitorInfo();
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void PopulateMonitorInfo()
        {
            // Selects monitor elements that are direct children of the document element.
            foreach (XmlNode monitorNode in _xmlDocument.SelectNodes(@"*/monitor"))
            {
                XmlElement monitor = monitorNode as XmlElement;

                if (monitor.HasAttribute("number"))
                {
                    // A non-numeric number attribute throws here, and the constructor's catch ends
                    // the parse. A repeated monitor number replaces the earlier entry.
                    int monitorNumber = Convert.ToInt32(monitor.GetAttribute("number"));

                    this.MonitorInfo[monitorNumber] = new Dictionary<XmlElem, string>();

                    // Only fullscreen is lowercased, and missing children become empty strings.
                    // For example, a monitor numbered 2 whose only child is fullscreen with text
                    // True yields NUMBER "2", FULLSCREEN "true", GROUP "" and TOUR "".
                    string fullscreen = (monitor.SelectSingleNode("fullscreen") != null) ? monitor.SelectSingleNode("fullscreen").InnerText.ToLower() : string.Empty;
                    string group = (monitor.SelectSingleNode("group") != null) ? monitor.SelectSingleNode("group").InnerText : string.Empty;
                    string tour = (monitor.SelectSingleNode("tour") != null) ? monitor.SelectSingleNode("tour").InnerText : string.Empty;

                    this.MonitorInfo[monitorNumber][XmlElem.NUMBER] = monitorNumber.ToString();
                    this.MonitorInfo[monitorNumber][XmlElem.FULLSCREEN] = fullscreen;
                    this.MonitorInfo[monitorNumber][XmlElem.GROUP] = group;
                    this.MonitorInfo[monitorNumber][XmlElem.TOUR] = tour;
                }
            }
        }

        private XmlDocument _xmlDocument;
    }
}
