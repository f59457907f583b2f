using System;
using System.IO;
using Dranetia.DSReports.Properties;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dranetia.DSReports
{
    /// <summary>
    /// A single shared instance holds the HTML-to-PDF converter and its libraries as embedded byte
    /// arrays, each mapped to a file name. Init writes each present resource into the user's temp
    /// directory and CleanUp deletes those same files. The PDF step runs the converter found at
    /// HtmlToPdfPath, so Init must run before that step and CleanUp after it.
    /// </summary>
    internal class Resources
    {
        private const string HTML_TO_PDF = "wkhtmltopdf.exe";

        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static Resources _instance;
        /// <summary>
        /// Byte-array keys are compared by reference, so two separate arrays with the same contents
        /// count as different keys.
        /// </summary>
        private Dictionary<byte[], string> Files { get; set; }

        private Resources()
        {
            Files = new Dictionary<byte[], string>();
            AddResources();
        }

        public static Resources Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Resources();
                }

                return _instance;
            }
        }

        public string HtmlToPdfPath
        {
            // Path.GetTempPath ends with a directory separator, so plain concatenation yields a
            // valid file path.
            get { return string.Format("{0}{1}", DestDir, HTML_TO_PDF); }
        }

        public string DestDir
        {
            get
            {
                return Path.GetTempPath();
            }
        }

        private void AddResources()
        {
            AddFile(Dranetia.DSReports.Properties.Resources.libeay32, "libeay32.dll");
            AddFile(Dranetia.DSReports.Properties.Resources.libgcc_s_dw2_1, "libgcc_s_dw2-1.dll");
            AddFile(Dranetia.DSReports.Properties.Resources.mingwm10, "mingwm10.dll");
            AddFile(Dranetia.DSReports.Properties.Resources.ssleay32, "ssleay32.dll");
            AddFile(Dranetia.DSReports.Properties.Resources.wkhtmltopdf, HTML_TO_PDF);
        }

        /// <summary>
        /// The .resx ships without the converter's files (binaries can't be shipped), so a
        /// resource it lacks is left out and Init extracts nothing for it; the PDF step then runs
        /// whatever converter stands at HtmlToPdfPath.
        /// </summary>
        private void AddFile(byte[] file, string name)
        {
            if (file != null)
            {
                // Dictionary.Add throws ArgumentException if the same array instance is added
                // twice.
                Files.Add(file, name);
            }
        }

        public void Init()
        {
            string destFile;
            foreach (var key in Files.Keys)
            {
                destFile = string.Format("{0}{1}", DestDir, Files[key]);
                // WriteAllBytes overwrites any file already at that path. An I/O failure, such as
                // a locked file, propagates to the caller.
                File.WriteAllBytes(destFile, key);
            }
        }

        public void CleanUp()
        {
            string destFile;
            foreach (var key in Files.Keys)
            {
                // Uses the same path formula as Init, so exactly the files Init wrote are removed.
                destFile = string.Format("{0}{1}", DestDir, Files[key]);

                if (File.Exists(destFile))
                {
                    try
                    {
                        // A file that cannot be deleted is logged through Trace, and the loop goes
                        // on to the remaining files.
                        File.Delete(destFile);
                    }
                    catch (Exception ex)
                    {
                        string newExcepMsg = "Exception in Dranetia.DSReports.Resources.CleanUp()" + "\r\n" +
                      ex.Message + "\r\n" + ex.StackTrace;
                        Trace.WriteLine(newExcepMsg);
                    }
                }
            }
        }
    }
}
