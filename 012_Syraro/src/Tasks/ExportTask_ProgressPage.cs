/*
 * Drives the last page of a video export. Assigning Search starts the export, and a half-second
 * timer turns the playback position into a progress percentage. The ExportComplete event then
 * hands off to the chosen delivery, following static flags on ExportVideoFormatSelectPage: an
 * optional .exe conversion by an external converter, then burning to disc, emailing, or just
 * finishing. Burner events are marshalled onto the dialog's dispatcher, and a failed burn offers a
 * retry with a fresh burner on the same file. ExportStartAbsolute, ExportStopAbsolute and
 * SelectedStreams must be set before Search, because assigning Search reads them at once.
 */
using FileBurner;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using Integral.ErrorHandler;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Syraro.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
namespace Syraro.Tasks
{
    internal class ExportTask_ProgressPage : TaskDialog, IDisposable
    {
        /// <summary>
        /// GetError result that BurnComplete treats as a finished burn; any other value leads to
        /// the retry prompt.
        /// </summary>
        private const FileBurner.Err BurnFinished = (FileBurner.Err)7;
        private DateTime _exportStartAbsolute;
        private DateTime _exportStopAbsolute;
        private ISearch mSearch = null;
        /// <summary>
        /// Non-null only while the export is running; Dispose, Search_ExportComplete and Cancel
        /// each dispose it and clear it.
        /// </summary>
        private Timer mProgressTimer = null;
        /// <summary>
        /// Export window in adjusted-time ticks, set by ExportVideo and possibly shifted by the
        /// first timer callback.
        /// </summary>
        private Int64 _exportStartAdjusted = 0;
        private Int64 _exportStopAdjusted = 0;
        /// <summary>
        /// Null means every stream of the search is exported.
        /// </summary>
        private List<IStream> mSelectedStreams = null;
        /// <summary>
        /// Cleared by ExportVideo so that only the first timer callback may shift the export
        /// window.
        /// </summary>
        private bool bExportTimerRunning = false;
        /// <summary>
        /// Only Cancel is offered while exporting; Finish is executed in code once delivery is
        /// done.
        /// </summary>
        public ExportTask_ProgressPage()
        {
            this.Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Export_Progress;
            this.Commands.Add(DialogCommands.Cancel);
            this.Progress = true;
            this.ProgressPercentage = 0.0;
        }
        /// <summary>
        /// Unhooks the export event and stops progress polling; burner handlers are removed
        /// separately in BurnComplete.
        /// </summary>
        public void Dispose()
        {
            Search.ExportComplete -= new ExportCompleteEventHandler(Search_ExportComplete);
            if (mProgressTimer != null)
            {
                mProgressTimer.Dispose();
                mProgressTimer = null;
            }
        }
        public ISearch Search
        {
            get
            {
                return mSearch;
            }
            // Only the first non-null assignment takes effect and immediately starts the export;
            // later assignments are ignored. Exceptions from ExportVideo propagate out of this
            // setter.
            set
            {
                if (Search == null)
                {
                    mSearch = value;
                    ExportVideo();
                }
            }
        }
        public DateTime ExportStartAbsolute
        {
            get
            {
                return _exportStartAbsolute;
            }
            set
            {
                _exportStartAbsolute = value;
            }
        }
        public DateTime ExportStopAbsolute
        {
            get
            {
                return _exportStopAbsolute;
            }
            set
            {
                _exportStopAbsolute = value;
            }
        }
        /// <summary>
        /// Write-only; FindSelectedStream reads the field when ExportVideo runs.
        /// </summary>
        public List<IStream> SelectedStreams
        {
            set
            {
                mSelectedStreams = value;
            }
        }
        /// <summary>
        /// Unhooks itself first so that the completion logic runs once per export. Progress polling
        /// stops here, since the position no longer reflects export progress.
        /// </summary>
        private void Search_ExportComplete(object sender, ExportCompleteEventArgs e)
        {
            if (Search != null)
                Search.ExportComplete -= new ExportCompleteEventHandler(Search_ExportComplete);

            if (mProgressTimer != null)
            {
                mProgressTimer.Dispose();
                mProgressTimer = null;
            }

            // Conversion runs before delivery, so a burn or email uses the .exe when one was
            // produced.
            if (ExportVideoFormatSelectPage.ConvertToExe)
            {
                string xpaFileName = mSearch.ExportFileName;
                // Cuts the file name at its last underscore, the one ExportWizard puts before
                // ".xpa", and keeps the directory: "C:\my_docs\my_clip_.xpa" becomes
                // "C:\my_docs\my_clip.exe". A name with no underscore keeps its whole text, so
                // "clip.xpa" becomes "clip.xpa.exe".
                string xpaName = Path.GetFileName(xpaFileName);
                int underscore = xpaName.LastIndexOf('_');
                string exeFileName = Path.Combine(Path.GetDirectoryName(xpaFileName), (underscore < 0 ? xpaName : xpaName.Substring(0, underscore)) + ".exe");
                ConvertXPAToEXE(xpaFileName, exeFileName);
                // A failed conversion keeps the .xpa, which is then the file burned or sent.
                if (!System.IO.File.Exists(xpaFileName))
                    mSearch.ExportFileName = exeFileName;
            }

            // Disc writing wins over email; when both are set, the email is sent from BurnComplete
            // after the burn.
            if (ExportVideoFormatSelectPage.WriteToCd)
               WriteFileToDisk();
            else if (ExportVideoFormatSelectPage.SendViaEmail)
            {
                // A null name makes SendEmail attach the export file; Finish runs straight away
                // while the mail is sent on a pool thread.
                SendEmail(null);
                ExecuteCommand(DialogCommands.Finish);
            }
            else
                ExecuteCommand(DialogCommands.Finish);
        }

        /// <summary>
        /// Copies the export file to the desktop under a free name and returns that path. It gives
        /// the email an attachment that survives the deletion of the export file in BurnComplete.
        /// </summary>
        private String CopyExportFileToDesktop()
        {
            var destination = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetFileName(mSearch.ExportFileName));

            if (System.IO.File.Exists(destination))
            {
                // The counter goes before the extension: with "clip.exe" taken, "clip2.exe" is
                // tried, then "clip3.exe", and so on.
                for (uint counter = 2; counter < uint.MaxValue; counter++)
                {
                    var extension = System.IO.Path.GetExtension(destination);
                    var newpath = System.IO.Path.ChangeExtension(destination, null);
                    newpath = newpath + counter + extension;

                    if (!System.IO.File.Exists(newpath))
                    {
                        destination = newpath;
                        break;
                    }
                }
            }

            System.IO.File.Copy(mSearch.ExportFileName, destination);

            return destination;
        }

        /// <summary>
        /// Collects the SMTP settings from LocalCache and the message fields from
        /// ExportVideoViaEmailPage, with the file as the only attachment.
        /// </summary>
        private void SendEmail(String filename)
        {
            if (String.IsNullOrEmpty(filename))
                filename = mSearch.ExportFileName;

            var p = new Email.EmailParams();
            p.UseDefaultMailClient = ExportVideoViaEmailPage.IsUsingSystemMailClient;
            p.SmtpServer = LocalCache.Instance.ExportInfo.SmtpServer;
            p.SmtpPort = LocalCache.Instance.ExportInfo.SmtpPort;
            p.SmtpUser = LocalCache.Instance.ExportInfo.SmtpUser;
            p.SmtpPassword = LocalCache.Instance.ExportInfo.SmtpPassword;
            p.EmailTo = ExportVideoViaEmailPage.EmailTo;
            p.EmailFrom = ExportVideoViaEmailPage.EmailFrom;
            p.EmailSubject = ExportVideoViaEmailPage.EmailSubject;
            p.EmailBody = ExportVideoViaEmailPage.EmailBody;
            p.Attachments.Add(filename);
            // Queued on the thread pool so that the caller returns before the mail is sent.
            ThreadPool.QueueUserWorkItem((obj) => { SendEmailAsync(p); });
        }
        private void SendEmailAsync(Email.EmailParams p)
        {
            if (p == null) return;

            Email.SendEmail(p);
        }

        /// <summary>
        /// Builds a new burner on each call, so a retry starts from scratch with the same export
        /// file.
        /// </summary>
        private void WriteFileToDisk()
        {
            FileBurner.Options opt = new Options();
            // The "s" format gives a sortable label such as yyyy-MM-ddTHH:mm:ss, from the export
            // start in local time.
            opt.VolumeLabel = _exportStartAbsolute.ToLocalTime().ToString("s");

            FileBurner.FileBurner burner = new FileBurner.FileBurner(App.IntegralApplication.MainPage);
            burner.BurnComplete += new EventHandler(fileBurner_BurnComplete);
            burner.BurnProgressChanged += new FileBurner.ProgressChangedHandlerExt(fileBurner_BurnProgressChanged);
            burner.ErrorOccurred += new ErrHandler(fileBurner_ErrorOccurred);

            burner.AddFile(mSearch.ExportFileName);

            // With no recorder, DiscRecorder stays unset; with several, the user picks one through
            // SelectRecorder.
            var recorders = burner.GetDiscRecorders();
            if (recorders.Count == 0)
            {
            }
            else if (recorders.Count == 1)
            {
                opt.DiscRecorder = recorders[0];
            }
            else
            {
                opt.DiscRecorder = (FileBurner.FileBurner.SelectRecorder(recorders));
            }
            burner.BurnDisk(opt);
        }
        /// <summary>
        /// Burner callbacks may arrive off the UI thread, so Information is updated through the
        /// dispatcher.
        /// </summary>
        void fileBurner_ErrorOccurred(object obj, Err err, String details)
        {
            this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() => { this.Information = err.ToString() + ": " + details; }));
        }
        void fileBurner_BurnProgressChanged(object obj, int percent, string status)
        {
            this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() => { this.Information = status; }));

            // The percentage is assigned directly on the calling thread, unlike the status text.
            this.ProgressPercentage = Convert.ToDouble(percent);
        }
        void fileBurner_BurnComplete(object sender, EventArgs e)
        {
            // Moves completion handling to the UI thread, where BurnComplete can show a modal
            // dialog.
            this.Dispatcher.BeginInvoke(new EventHandler(BurnComplete), sender, e);
        }
        /// <summary>
        /// Releases the burner, then either finishes or asks whether to retry. Declining gets the
        /// same cleanup as success: an email copy when requested, deletion of the export file, then
        /// Finish.
        /// </summary>
        private void BurnComplete(object sender, EventArgs e)
        {
            ProgressPercentage = Convert.ToDouble(100);

            // A sender of any other type is ignored, so nothing is finished or retried.
            if (sender is FileBurner.FileBurner)
            {
                FileBurner.FileBurner burner = sender as FileBurner.FileBurner;
                burner.BurnComplete -= new EventHandler(fileBurner_BurnComplete);
                burner.BurnProgressChanged -= new FileBurner.ProgressChangedHandlerExt(fileBurner_BurnProgressChanged);
                burner.ErrorOccurred -= new ErrHandler(fileBurner_ErrorOccurred);
                burner.CloseDiscRecorders();

                if (burner.GetError() == BurnFinished)
                {
                    String filename;
                    if (ExportVideoFormatSelectPage.SendViaEmail)
                    {
                        filename = CopyExportFileToDesktop();
                        SendEmail(filename);
                    }

                    // The export file exists only to be burned, so it is removed once the disc is
                    // written.
                    System.IO.File.Delete(mSearch.ExportFileName);
                    ExecuteCommand(DialogCommands.Finish);
                    return;
                }

                var retryDialog = new TaskDialog
                {
                    Icon = App.CreateImageSource("Question_Image.png"),
                    Title = Properties.Resources.FileBurner_RetryWrite_Title,
                    MainInstruction = Properties.Resources.FileBurner_RetryWrite_Instructions,
                    ShowInTaskbar = false,
                    Width = 400.0
                };
                retryDialog.Commands.Add(DialogCommands.Yes);
                retryDialog.Commands.Add(DialogCommands.No);

                // Any answer other than Yes, including closing the dialog, gives up on the burn.
                if (DialogCommands.Yes.Name != retryDialog.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner))
                {
                    String filename;
                    if (ExportVideoFormatSelectPage.SendViaEmail)
                    {
                        filename = CopyExportFileToDesktop();
                        SendEmail(filename);
                    }

                    System.IO.File.Delete(mSearch.ExportFileName);
                    ExecuteCommand(DialogCommands.Finish);
                    return;
                }
                // Retry: a new burner, new handlers and a fresh recorder choice for the same file.
                WriteFileToDisk();
            }
        }
        /// <summary>
        /// Cancel only stops progress polling here; every command, Cancel included, then goes on to
        /// the base class.
        /// </summary>
        protected override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command is RoutedUICommand)
            {
                if ((e.Command as RoutedUICommand).Name == DialogCommands.Cancel.Name)
                {
                    if (mProgressTimer != null)
                    {
                        mProgressTimer.Dispose();
                        mProgressTimer = null;
                    }
                }

            }
            base.OnCommandExecuted(sender, e);
        }
        /// <summary>
        /// Runs on a timer thread every 500 ms and maps the playback position into the export
        /// window as a 0-100 percentage. Any exception is swallowed, so a failed read skips one
        /// update.
        /// </summary>
        private void ProgressTimerCallback(Object aObject)
        {
            if (Search != null)
            {
                try
                {
                    Int64 currentTimeTicks = Search.CurrentPosition.Ticks;
                    // Ticks divided by 10000 give milliseconds; all progress math is done in whole
                    // milliseconds.
                    Int64 currentTime = currentTimeTicks / 10000;

                    if (!bExportTimerRunning)
                    {
                        bExportTimerRunning = true;
                        if (currentTimeTicks < _exportStartAdjusted)
                        {
                            // If playback starts before the requested start, the window is slid
                            // back and its length kept. For example, start 5,000,000, stop
                            // 15,000,000 and current 3,000,000 ticks give start 3,000,000 and stop
                            // 13,000,000.
                            _exportStopAdjusted = currentTimeTicks + (_exportStopAdjusted - _exportStartAdjusted);
                            _exportStartAdjusted = currentTimeTicks;
                        }
                    }
                    var exportStart = _exportStartAdjusted / 10000;
                    var exportStop = _exportStopAdjusted / 10000;
                    // A window under one millisecond would divide by zero, so no progress is
                    // reported.
                    if (exportStart == exportStop)
                        return;

                    // Continuing the example: window 300-1300 ms and current 800 ms give
                    // (800-300)*100/1000 = 50%.
                    double currentProgress = ((currentTime - exportStart) * 100.0) / (exportStop - exportStart);
                    if (currentProgress < 0)
                    {
                        currentProgress = 0;
                    }
                    else if (currentProgress > 100)
                    {
                        currentProgress = 100;
                    }
                    ProgressPercentage = currentProgress;
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Starts the export: clears any old output, queues the selected streams, positions
        /// playback over the window and starts polling before play. Errors are shown, then rethrown
        /// to the Search setter.
        /// </summary>
        private void ExportVideo()
        {
            ProgressPercentage = 0.0;
            if (Search == null)
            {
                return;
            }
            try
            {
                // The old file is deleted so the new export starts from nothing.
                if (System.IO.File.Exists(Search.ExportFileName))
                {
                    System.IO.File.Delete(Search.ExportFileName);
                }

                Search.ExportFileVideoFormat = ExportVideoFormatSelectPage.ExportVideoType;

                // Each search stream is exported only when FindSelectedStream matches it, or
                // always when no selection was given.
                foreach (IStream selectedStream in Search.Streams)
                {
                    IStream stream = this.FindSelectedStream(selectedStream);
                    if (stream != null)
                    {
                        Search.Export(selectedStream, null);
                    }
                }
                Search.ExportComplete += new ExportCompleteEventHandler(Search_ExportComplete);

                // The position is reset to zero before the absolute-to-adjusted conversions, and
                // the stop position is set before jumping to the start.
                Search.CurrentPosition = TimeSpan.FromTicks(0);
                _exportStartAdjusted = Search.ConvertAbsoluteTimeToAdjustedTime(_exportStartAbsolute).Ticks;
                _exportStopAdjusted = Search.ConvertAbsoluteTimeToAdjustedTime(_exportStopAbsolute).Ticks;

                Search.StopPosition = TimeSpan.FromTicks(_exportStopAdjusted);
                Search.CurrentPosition = TimeSpan.FromTicks(_exportStartAdjusted);
                Search.SetCurrentPositionFinal(TimeSpan.FromTicks(_exportStartAdjusted));

                bExportTimerRunning = false;
                // Due time 0, so the first callback, which may shift the window, runs at once.
                mProgressTimer = new Timer(ProgressTimerCallback, null, 0, 500);

                Search.Transport.Play();
            }
            catch (Exception exportException)
            {
                ErrorDebug.ShowException(exportException);
                throw;
            }
        }
        /// <summary>
        /// Returns the stream itself when there is no selection, otherwise the entry that Equals
        /// it, or null when none does.
        /// </summary>
        internal IStream FindSelectedStream(IStream stream)
        {
            if (mSelectedStreams == null)
            {
                return stream;
            }
            else
                return mSelectedStreams.Find((item) => { return item.Equals(stream); });
        }
        /// <summary>
        /// Runs the external converter on the .xpa and blocks until it exits, updating progress
        /// from the growing .exe. The result is then moved to exefilename. Nothing happens when the
        /// converter file is absent, so the .xpa stays.
        /// </summary>
        private void ConvertXPAToEXE(string xpafilename, string exefilename)
        {
            string filename = ObraNia.Sources.ClientCapabilities.IMediaPath;
            if (System.IO.File.Exists(filename))
            {
                string inputFile = xpafilename;
                string comamdLineOptions = " /a \"" + inputFile + "\"";
                // The converter is started with " /a" and the quoted input path, and is expected
                // to write an .exe beside the .xpa under the same base name.
                System.Diagnostics.Process proc = System.Diagnostics.Process.Start(filename, comamdLineOptions);
                long converterSize = new FileInfo(filename).Length;
                long inputSize = new FileInfo(inputFile).Length;
                // inputFile now names the .exe the converter is expected to write, polled below.
                inputFile = Path.ChangeExtension(inputFile, "exe");
                long approximateExeSize = converterSize + inputSize;
                // Checked every 500 ms; the estimate treats the output size as the converter size
                // plus the input size.
                while (!proc.WaitForExit(500))
                {
                    if (System.IO.File.Exists(inputFile))
                    {
                        // For example, a 2,000,000-byte converter and an 8,000,000-byte .xpa give
                        // 10,000,000; an .exe of 4,000,000 bytes shows 40%.
                        base.ProgressPercentage = (int)(Math.Round(((float)(new FileInfo(inputFile).Length) / (float)approximateExeSize) * 100));
                    }
                }
                // Zero when the converter wrote no .exe (a failed conversion).
                approximateExeSize = System.IO.File.Exists(inputFile) ? new FileInfo(inputFile).Length : 0;
                // The converter's output is moved onto the requested name, replacing any existing
                // file; move errors are swallowed and leave the output where it was written.
                String newname = Path.ChangeExtension(xpafilename, "exe");
                if (System.IO.File.Exists(newname))
                {
                    try
                    {
                        if (System.IO.File.Exists(exefilename))
                        {
                            System.IO.File.Delete(exefilename);
                        }
                        System.IO.File.Move(newname, exefilename);
                    }
                    catch (Exception)
                    {
                    }
                }
                // The .xpa is kept when no .exe was written, so a failed conversion leaves the export.
                if (approximateExeSize > 0 && System.IO.File.Exists(xpafilename))
                {
                    try
                    {
                        System.IO.File.Delete(xpafilename);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Set whether or not the conversion worked.
                base.ProgressPercentage = 100;
            }
        }

    }
}
