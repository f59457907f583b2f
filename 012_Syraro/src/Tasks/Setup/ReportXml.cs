/*
 * Collects valid reports and writes them to an XML file. AddReport and RemoveReport ignore invalid
 * reports and match by Report.Equals, which compares report Guids. SaveXml builds a fresh document
 * with a reports root, a separatefiles flag and one element per report, then saves it to the given
 * path.
 */
using System.Linq;
using System.Xml;
using System.Collections.Generic;

namespace Syraro.Tasks.Setup
{
    internal class ReportXml
    {
        private List<Report> Reports { get; set; }
        public bool separateFiles { get; set; }

        private XmlDocument _xmlDocument = new XmlDocument();

        public ReportXml()
        {
            Reports = new List<Report>();
        }

        public void AddReport(Report report)
        {
            // Invalid reports are dropped silently, and a report already in the list is not added
            // twice.
            if (!report.IsValid) return;
            if (!Reports.Contains(report)) Reports.Add(report);
        }

        public void RemoveReport(Report report)
        {
            // An invalid report is never removed, even if it was valid when it was added.
            if (!report.IsValid) return;
            if (Reports.Contains(report)) Reports.Remove(report);
        }

        public void ClearReports()
        {
            Reports.Clear();
        }

        public void SaveXml(string filename)
        {
            XmlDocument doc = new XmlDocument();

            XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", null, null);
            doc.AppendChild(declaration);

            XmlElement root = doc.CreateElement("reports");
            doc.AppendChild(root);

            // Separate Files
            XmlElement sep = doc.CreateElement("separatefiles");
            // bool.ToString writes "True" or "False".
            sep.InnerText = separateFiles.ToString();
            root.AppendChild(sep);

            foreach (Report r in Reports)
            {
                // the root for report 
                XmlElement rep = doc.CreateElement(r.Name);

                XmlElement systemRoot = doc.CreateElement("system");
                XmlElement ip = doc.CreateElement("ip");
                ip.InnerText = r.System.IP;
                XmlElement username = doc.CreateElement("username");
                username.InnerText = r.System.UserName;
                XmlElement password = doc.CreateElement("password");
                password.InnerText = r.System.Password;
                XmlElement name = doc.CreateElement("systemname");
                name.InnerText = r.System.SystemName;
                XmlElement options = doc.CreateElement("options");
                XmlElement format = doc.CreateElement("format");
                format.InnerText = r.Format;
                XmlElement destination = doc.CreateElement("destination");
                destination.InnerText = r.Destination;
                XmlElement style = doc.CreateElement("style");
                style.InnerText = r.Style;
                XmlElement useWinAuth = doc.CreateElement("usewinauth");
                useWinAuth.InnerText = r.System.UserName.Contains('\\') ? "true" : "false";

                root.AppendChild(rep);

                // System
                rep.AppendChild(systemRoot);
                systemRoot.AppendChild(ip);
                systemRoot.AppendChild(username);
                // The password written here is the encrypted value held by DSSystem.
                systemRoot.AppendChild(password);
                systemRoot.AppendChild(name);
                systemRoot.AppendChild(useWinAuth);

                // The options element appears only when the report has options; each key becomes a
                // child element with its value as text.
                if (r.Options.Count > 0)
                {
                    rep.AppendChild(options);

                    foreach (string k in r.Options.Keys)
                    {
                        XmlElement element = doc.CreateElement(k);
                        element.InnerText = r.Options[k];
                        options.AppendChild(element);
                    }
                }

                // Resulting child order: system, optional options, format, destination, style.
                rep.AppendChild(format);
                rep.AppendChild(destination);
                rep.AppendChild(style);
            }

            doc.Save(filename);
        }
    }
}
