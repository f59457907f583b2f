/*
 * Base for all reports. It reads the shared system, output and stylesheet settings from XML, then
 * hands report-specific options to InitFromXml. Run applies an XSL stylesheet from the Styles
 * folder to the intermediate XML: HTML goes straight to Destination, and PDF goes to a temporary
 * HTML file in Resources.Instance.DestDir that an external converter turns into a PDF.
 * ReportNumber chooses between the combined XML file and a numbered one, and adds the system name
 * to the output file names. Subclasses supply IsConfigured, GetInfo and the XML writing.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Dranetia.DSReports.BasicTypes;
using Dranetia.DSReports.Data;

namespace Dranetia.DSReports.Reports
{
    abstract class Report
    {
        /// <summary>
        /// Must match the format text in the configuration exactly, since GetFormat compares them
        /// as plain strings.
        /// </summary>
        public const string HTML_EXT = "html";
        public const string PDF_EXT = "pdf";

        public enum ReportFormat
        {
            None = 0,
            Html = 1,
            Pdf = 2,
        }

        protected enum SystemInfo
        {
            DmsId,
            CameraInputs,
            ZoneIds,
            VauIds
        }

        #region Properties

        public DSSystem System { get; set; }
        public ReportFormat Format { get; set; }
        public DirectoryInfo Destination { get; set; }
        public string Style { get; set; }
        /// <summary>
        /// 0 means the combined XML file; a number above 0 means the file at XmlPath with that
        /// number appended.
        /// </summary>
        public int ReportNumber { get; set; }

        #endregion

        #region Constructor

        public Report()
        {
            System = new DSSystem();
            Destination = new DirectoryInfo(Path.GetTempPath());
            Format = ReportFormat.None;
            Style = string.Empty;
            ReportNumber = 0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing unless both the shared and the report-specific settings are present, or
        /// when Format is None.
        /// </summary>
        public void Run()
        {
            if (BaseConfigured == false || IsConfigured == false) return;

            switch (Format)
            {
                case ReportFormat.Html:
                    Transform(false);
                    break;

                // The PDF path needs the temporary HTML first; ConvertToPdf rebuilds the same file
                // name to find it.
                case ReportFormat.Pdf:
                    Transform(true);
                    ConvertToPdf();
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Converts the temporary HTML written by Transform(true) into a PDF in Destination, then
        /// deletes the HTML.
        /// </summary>
        protected virtual void ConvertToPdf()
        {
            var psi = new ProcessStartInfo();
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            psi.WorkingDirectory = Resources.Instance.DestDir;
            psi.FileName = Resources.Instance.HtmlToPdfPath;

            var outputFile = string.Empty;
            string tempHtmlFile;

            // Must build the same name as Transform. For example, Style "activity.xsl",
            // ReportNumber 2 and system name "Lobby" give DestDir followed by
            // "Lobby_activity.html". DestDir is joined without a separator.
            if (ReportNumber == 0)
            {
                tempHtmlFile = $"{Resources.Instance.DestDir}{Path.GetFileNameWithoutExtension(Style)}.html";
            }
            else
            {
                tempHtmlFile = $"{Resources.Instance.DestDir}{System.Name}_{Path.GetFileNameWithoutExtension(Style)}.html";
            }

            var tempHtmlFileName = Regex.Replace(tempHtmlFile, @"\\", "/");
            tempHtmlFileName = $"file:///{tempHtmlFileName}";

            // The PDF name is the HTML file name plus the current tick count, such as
            // "Lobby_activity_<ticks>.pdf", so repeated runs do not overwrite each other.
            outputFile = $"{Destination}\\{Path.GetFileNameWithoutExtension(tempHtmlFileName)}_{DateTime.Now.Ticks.ToString()}.pdf";

            psi.Arguments = $"{"-O Landscape --disable-internal-links"} \"{tempHtmlFileName}\" \"{outputFile}\"";

            // Waits for the converter to exit before deleting the HTML it reads.
            Process.Start(psi).WaitForExit();

            File.Delete(tempHtmlFile);
        }

        /// <summary>
        /// Query system for specific data
        /// </summary>
        /// <param name="info">data we want to get from system</param>
        /// <returns>data retrieved from the system in object format</returns>
        protected object GetSystemInfo(SystemInfo info)
        {
            // Returns a boxed value whose type depends on info, and callers cast it. Any other
            // value gives a plain object.
            var ret = new object();

            switch (info)
            {
                case SystemInfo.DmsId:
                    var res = DBHelper.Instance.GetSystemDMSId(System);
                    ret = res.Rows.Count > 0 ? new Guid(res.Rows[0]["DMSID"].ToString().Trim()) : Guid.Empty;
                    break;

                case SystemInfo.CameraInputs:
                    ret = DBHelper.Instance.GetCameraInputs(System);
                    break;

                case SystemInfo.ZoneIds:
                    ret = DBHelper.Instance.GetZoneIds(System);
                    break;

                case SystemInfo.VauIds:
                    // Calls itself to get the DMS id, which is Guid.Empty when the database has no
                    // row for the system.
                    var computerIds = DBHelper.Instance.GetComputerIds(System, (Guid)GetSystemInfo(SystemInfo.DmsId));
                    var id = from DataRow row in computerIds.Rows select Convert.ToInt32(row["ComputerId"]);

                    ret = id.ToList();
                    break;
            }

            return ret;
        }

        #endregion

        #region Xml

        /// <summary>
        /// Reads the shared settings from a report element, then passes the element to the
        /// subclass's InitFromXml.
        /// </summary>
        public void InitXml(XmlNode element)
        {
            var ip = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.Ip);

            // IPAddress.Parse throws when the text is missing or is not an address, which stops
            // the rest of the setup.
            System.IPAddress = IPAddress.Parse(ip);

            var winauth = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.WinAuth);

            // Missing text means SQL-style login; other text must parse as a Boolean or it throws.
            if (string.IsNullOrEmpty(winauth))
                System.UseWinAuth = false;
            else
                System.UseWinAuth = Convert.ToBoolean(winauth);

            System.Username = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.Username);

            var password = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.Password);
            password = System.Password = Crypto.Decrypt(password, Crypto.PASSWORD);
            if (System.UseWinAuth && !System.Username.Contains('\\'))
            {
                // try to get the NT username instead of email, if it is there
                var res = DBHelper.Instance.ExecuteWinAuthLogin(System);
                if (res.Rows.Count > 0)
                {
                    var first = res.Rows[0];
                    System.Username = Convert.ToString(first["Username"]);
                    System.Password = Convert.ToString(first["Token"]);
                }
            }

            System.Name = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.SystemName);

            var format = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.Format);
            // Unrecognised text gives None, and Run then does nothing.
            Format = GetFormat(format);

            var destination = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.Destination);
            Destination = new DirectoryInfo(destination);

            Style = XmlUtility.Instance.GetDescendantInnerText(element, XmlUtility.Tag.Style);

            InitFromXml(element);
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "pdf" gives Pdf, while "PDF" or an empty string
        /// gives None.
        /// </summary>
        public static ReportFormat GetFormat(string format)
        {
            var ret = ReportFormat.None;

            switch (format)
            {
                case HTML_EXT:
                    ret = ReportFormat.Html;
                    break;

                case PDF_EXT:
                    ret = ReportFormat.Pdf;
                    break;

                default:
                    break;
            }

            return ret;
        }

        protected abstract void InitFromXml(XmlNode element);

        protected abstract bool IsConfigured { get; }

        /// <summary>
        /// Every shared setting must differ from the constructor default; a username and a password
        /// are needed only without Windows authentication.
        /// </summary>
        private bool BaseConfigured
        {
            get
            {
                if (System.IPAddress != IPAddress.None)
                {
                    if ((System.UseWinAuth || string.Empty != System.Username))
                    {
                        if (System.UseWinAuth || string.Empty != System.Password)
                        {
                            if (ReportFormat.None != Format)
                            {
                                if (Destination != new DirectoryInfo(Path.GetTempPath()))
                                {
                                    if (string.Empty != Style)
                                        return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        public abstract void GetInfo();

        /// <summary>
        /// Writes to the intermediate XML file
        /// </summary>
        /// <param name="writer"></param>
        protected abstract void WriteOutXml(XmlWriter writer);

        /// <summary>
        /// Read in the intermediate XML file
        /// </summary>
        /// <param name="reader"></param>
        protected abstract void ReadInXml(XmlReader reader);

        public void ReadXml(XmlReader reader)
        {
            ReadInXml(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            WriteOutXml(writer);
        }

        /// <summary>
        /// Applies the stylesheet to the intermediate XML. With useTempPath it writes to the
        /// temporary HTML for ConvertToPdf; otherwise it writes a time-stamped HTML file to
        /// Destination.
        /// </summary>
        protected void Transform(bool useTempPath)
        {

            string xmlPath;
            // Picks the file written by RunSeparateReports for this report, or the combined file
            // when the number is 0.
            if (ReportNumber != 0)
            {
                xmlPath = XmlUtility.Instance.XmlPath + ReportNumber.ToString();

            }
            else
            {
                xmlPath = XmlUtility.Instance.XmlPath;
            }

            // The stylesheet path is relative, so it resolves against the process's working
            // directory.
            var xslPath = $"Styles\\{Style}";

            string tempHtmlFile;
            string outFile;

            // The same names as ConvertToPdf. With ReportNumber 0 there is no system prefix,
            // because the combined file covers all systems.
            if (ReportNumber == 0)
            {
                tempHtmlFile = $"{Resources.Instance.DestDir}{Path.GetFileNameWithoutExtension(Style)}.html";
                outFile = $"{Destination}\\{Path.GetFileNameWithoutExtension(Style)}_{DateTime.Now.Ticks.ToString()}.html";
            }
            else
            {
                tempHtmlFile = $"{Resources.Instance.DestDir}{System.Name}_{Path.GetFileNameWithoutExtension(Style)}.html";
                outFile = $"{Destination}\\{System.Name}_{Path.GetFileNameWithoutExtension(Style)}_{DateTime.Now.Ticks.ToString()}.html";
            }


            if (useTempPath)
            {
                outFile = tempHtmlFile;
            }

            var xpathDoc = new XPathDocument(xmlPath);
            var trans = new XslCompiledTransform();
            trans.Load(xslPath);

            var settings = new XmlWriterSettings()
            {
                CheckCharacters = false,
                Indent = true,
                NewLineOnAttributes = true
            };

            XmlWriter output = null;
            try
            {
                //Ensure path exists!
                var destInfo = Directory.GetParent(outFile);
                // Creates the output folder when it is missing, since XmlWriter.Create does not.
                if (!destInfo.Exists)
                {
                    destInfo.Create();
                }

                output = XmlWriter.Create(outFile, settings);

                trans.Transform(xpathDoc, null, output);
            }
            catch (Exception ex)
            {
                // This is not a show-stopper
                if (Debugger.IsAttached)
                    Debugger.Break();

                // Load and read errors happen before the try, so only folder, writer and transform
                // errors are logged here.
                Trace.WriteLine(ex);
            }
            finally
            {
                // Flushes and closes even after a failed transform, so a partly written file may
                // remain.
                if (null != output)
                {
                    output.Flush();
                    output.Close();
                }
            }
        }

        #endregion
    }
}
