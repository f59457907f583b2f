/*
 * Runs the report tool either as a Windows Forms app or headless from the command line. A "-gui"
 * argument anywhere, in any letter case, opens the DSReports form. Otherwise the code looks for
 * "-xmlfile" followed by a path and hands that path to RunReport. RunReport extracts bundled
 * resources, imports a ReportManager from the XML file, runs its reports and then deletes the
 * extracted files. A failure while running reports is written to a temporary file, and a short
 * message pointing to that file is shown or traced.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using System.Diagnostics;


namespace Dranetia.DSReports
{
    internal static class Program
    {
        public static string eventLogDsReports = "DSReports Event Log";
        public static string eventLogSource = "DSReport_classProgram_Src";
        

        private static bool hasGuiId = false;

        private const string GUI_ID = "-gui";
        private const string XML_FILE_ID = "-xmlfile";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Each argument is lower-cased before comparing, so "-GUI" and "-Gui" also select the
            // form.
            var hasGui = from arg in args
                         where arg.ToLower() == GUI_ID
                         select arg;
            hasGuiId = hasGui.Any();

            Trace.WriteLine("starting DSRreports [" + Process.GetCurrentProcess().Id.ToString() + "]");

            if (hasGuiId)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new DSReports());
            }
            else
            {
                string xmlConfigPath = string.Empty;

                int i = 0;
                // The loop stops one short of the last argument, so args[i + 1] always exists. For
                // {"-xmlfile", "a.xml"} the match is at i = 0 and the path is "a.xml". A trailing
                // "-xmlfile" with nothing after it is never matched, which leaves the path empty.
                for (; i < (args.Length - 1); ++i)
                {
                    if (args[i].ToLower() == XML_FILE_ID)
                    {
                        xmlConfigPath = args[i + 1];
                        break;
                    }
                }

                RunReport(xmlConfigPath);                
            }
        }
        
        private static void RunReport(string xmlConfigPath)
        {
            // With no path, or a path that does not exist, the method returns before Init, so
            // there is nothing to clean up and no report runs.
            if (string.IsNullOrEmpty(xmlConfigPath) || !File.Exists(xmlConfigPath))
            {
                return;
            }

            // Init must run before the import and the reports, because the reports may need the
            // extracted files. CleanUp runs afterwards, whether or not the import returned a
            // manager.
            Resources.Instance.Init();
            ReportManager reportManager = XmlUtility.Instance.Import(xmlConfigPath);
            if (reportManager != null)
            {

                try
                {
                    reportManager.RunReports();
                }
                catch (Exception ex)
                {
                    // GetTempFileName creates a new empty file. WriteAllText fills it with the
                    // message and AppendAllText adds the stack trace, so the details survive after
                    // the process exits.
                    string tempFile = Path.GetTempFileName();
                    File.WriteAllText(tempFile, ex.Message);
                    File.AppendAllText(tempFile, ex.StackTrace);
                    string str = string.Format("An error has occurred while creating the report. See {0} for details.", tempFile);
                    if (hasGuiId)
                    {
                        
                        MessageBox.Show(str, "DSReports - Error");
                    }
                    else
                    {
                        Trace.WriteLine(str);
                    }
                }
            }

            Resources.Instance.CleanUp();
        }
    }
}
