/*
 * Builds the intermediate XML that report stylesheets read, then runs the reports over it. Both
 * run methods first drop duplicates with ReportComparer and call GetInfo, then group the reports
 * by system. RunReports writes one file at XmlUtility.Instance.XmlPath holding every system and
 * its reports. RunSeparateReports writes one numbered file per report and sets ReportNumber so
 * that Report.Transform reads the matching file. SeparateFiles chooses between the two, and
 * nothing runs until at least one report has been added to Reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Dranetia.DSReports.BasicTypes;
using Dranetia.DSReports.Data;
using Dranetia.DSReports.Reports;

namespace Dranetia.DSReports
{
    /// <summary>
    /// Holds the configured reports and writes the XML that each report's Run later transforms.
    /// </summary>
    class ReportManager
    {
        public List<Report> Reports { get; private set; }

        private IEnumerable<DSSystem> Systems { get; set; }

        /// <summary>
        /// When true, RunReports hands the work to RunSeparateReports.
        /// </summary>
        public bool SeparateFiles { get; set; }

        public ReportManager()
        {
            Reports = new List<Report>();
        }

        public bool IsConfigured => Reports.Count > 0;

        public void GetInfo()
        {
            var reportNames = new Dictionary<Type, List<string>>();

            foreach (var report in Reports)
            {
                var reportType = report.GetType();
                var ipaddress = report.System.IPAddress.ToString();

                // The first report of a type starts a new IP list and fetches; later ones fetch
                // only when their IP is new.
                if (reportNames.ContainsKey(reportType))
                {
                    if (!reportNames[reportType].Contains(ipaddress))
                    {
                        reportNames[reportType].Add(ipaddress);
                        report.GetInfo();
                    }
                }
                else
                {
                    reportNames.Add(reportType, new List<string>());
                    reportNames[reportType].Add(ipaddress);
                    report.GetInfo();
                }
            }
        }

        public void RunReports()
        {
            if (!IsConfigured) return;

            if (SeparateFiles)
            {
                RunSeparateReports();
                return;
            }

            // Duplicates are removed before fetching, so GetInfo and the XML below see each report
            // once.
            Reports = Reports.Distinct(new ReportComparer()).ToList();
            GetInfo();

            // Settings for the whole document; each report's output is written separately as a
            // fragment.
            var settings = new XmlWriterSettings
            {
                NewLineOnAttributes = true,
                Indent = true,
                ConformanceLevel = ConformanceLevel.Document,
                OmitXmlDeclaration = false
            };

            // Every report run with ReportNumber 0 reads its input from this path in Transform, so
            // this file must be complete before the runs at the end of this method.
            var writer = XmlWriter.Create(XmlUtility.Instance.XmlPath, settings);
            writer.WriteStartDocument();
            writer.WriteProcessingInstruction("xml-stylesheet", "type='text/xsl' href='myxslt.xsl'");
            writer.WriteStartElement("Systems");
            writer.WriteElementString("ReportCreatedAt", DateTime.Now.ToString());

            var dsSystems = Reports.Select(report => report.System);

            // Distinct uses the equality of DSSystem, while the reports below are matched to a
            // system by IP string.
            dsSystems = dsSystems.Distinct();

            foreach (var system in dsSystems)
            {
                var res = DBHelper.Instance.GetSystemDMSId(system);
                var guid = Guid.Empty;

                // Takes the DMSID of the first row, trimmed. With no rows, DmsId is written as
                // Guid.Empty.
                if (res.Rows.Count > 0)
                {
                    guid = new Guid(res.Rows[0]["DMSID"].ToString().Trim());
                }

                // Groups reports by the text of their IP, so reports whose systems share an
                // address fall under this system element.
                var systemReports = Reports.Where(report => report.System.IPAddress.ToString() == system.IPAddress.ToString());

                writer.WriteStartElement("System");
                writer.WriteElementString("IPAddress", system.IPAddress.ToString());
                writer.WriteElementString("UserName", system.Username);
                writer.WriteElementString("Password", Crypto.Encrypt(system.Password, Crypto.PASSWORD));
                writer.WriteElementString("usewinauth", system.UseWinAuth.ToString());
                writer.WriteElementString("Name", system.Name);
                writer.WriteElementString("DmsId", guid.ToString());

                writer.WriteStartElement("Reports");

                // Keeps one report of each type per system, the same pairing GetInfo used, so the
                // written report is the one whose data was fetched.
                systemReports = systemReports.Distinct(new ReportTypeComparer());

                foreach (var report in systemReports)
                {
                    // A report that throws while writing is skipped; its output is buffered so
                    // nothing partial reaches the combined file.
                    try
                    {
                        var buffer = new StringWriter();
                        using (var reportWriter = XmlWriter.Create(buffer, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment, OmitXmlDeclaration = true }))
                        {
                            report.WriteXml(reportWriter);
                        }
                        // WriteRaw copies the fragment as it is; the fragment writer has already
                        // escaped its contents.
                        writer.WriteRaw(buffer.ToString());
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceError(ex.ToString());
                    }
                }
                // Closes Reports, then System.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Close();

            //Run reports with same class type
            var uniqueReports = Reports.Distinct(new ReportTypeComparer());

            foreach (var report in uniqueReports)
            {
                report.Run();
            }
        }

        /// <summary>
        /// Like RunReports, but writes one file and makes one run for each report type on each
        /// system. index counts across all systems, so with two systems of two report types each,
        /// the files are XmlPath followed by 1 to 4.
        /// </summary>
        public void RunSeparateReports()
        {
            if (!IsConfigured) return;

            Reports = Reports.Distinct(new ReportComparer()).ToList();
            GetInfo();

            var settings = new XmlWriterSettings
            {
                NewLineOnAttributes = true,
                Indent = true,
                ConformanceLevel = ConformanceLevel.Document,
                OmitXmlDeclaration = false
            };

            var dsSystems = Reports.Select(report => report.System);

            dsSystems = dsSystems.Distinct();
            var index = 0;

            foreach (var system in dsSystems)
            {
                var res = DBHelper.Instance.GetSystemDMSId(system);
                var guid = Guid.Empty;

                if (res.Rows.Count > 0)
                {
                    guid = new Guid(res.Rows[0]["DMSID"].ToString().Trim());
                }

                var systemReports = Reports.Where(report => report.System.IPAddress.ToString() == system.IPAddress.ToString());

                // The same pairing by type and IP as GetInfo, so each file holds data that was
                // fetched.
                systemReports = systemReports.Distinct(new ReportTypeComparer());

                foreach (var report in systemReports)
                {
                    index++;

                    var writer = XmlWriter.Create(XmlUtility.Instance.XmlPath + index.ToString(), settings);

                    writer.WriteStartDocument();
                    writer.WriteProcessingInstruction("xml-stylesheet", "type='text/xsl' href='myxslt.xsl'");
                    writer.WriteStartElement("Systems");
                    writer.WriteElementString("ReportCreatedAt", DateTime.Now.ToString());
                    writer.WriteStartElement("System");
                    writer.WriteElementString("IPAddress", system.IPAddress.ToString());
                    writer.WriteElementString("UserName", system.Username);
                    writer.WriteElementString("Password", Crypto.Encrypt(system.Password, Crypto.PASSWORD));
                    writer.WriteElementString("Name", system.Name);
                    writer.WriteElementString("DmsId", guid.ToString());

                    writer.WriteStartElement("Reports");
                    // A report that throws is ignored here; the enclosing elements are still
                    // closed and the report is still run.
                    try
                    {
                        report.WriteXml(writer);
                    }
                    catch (Exception)
                    {
                    }

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Close();
                    // Set after the file is written so that Transform reads XmlPath plus this
                    // number and prefixes the output names with System.Name.
                    report.ReportNumber = index;
                    report.Run();
                }
            }
        }
    }
}
