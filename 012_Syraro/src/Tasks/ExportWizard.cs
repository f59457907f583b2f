/*
 * Drives a wizard that exports the selected search either as a composite image or as a video file.
 * GetNextPage works as a state machine: from the current page and the command result it chooses
 * the next page, and the private fields carry choices from one page to the next, such as the
 * streams, the start and stop ticks and the file names. OnWizardStartRun has to run before the
 * first GetNextPage call, because every page helper looks up the search through the application
 * and context manager stored there. OnWizardEndRun undoes the changes the export made to the
 * render panel and restarts playback.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.ErrorHandler;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    internal class ExportWizard : ApplicationWizard
    {
        /// <summary>
        /// Prefix for the temporary export name generated when writing to CD; SetFilename later
        /// checks mVideoFileName for this prefix to tell a generated name from one the user chose.
        /// </summary>
        private const string TEMP_ID = "DranetiaExport~";

        /// <summary>
        /// Hides the base member and is assigned in OnWizardStartRun; the page helpers pass this
        /// field, not the base Application property, to ApplicationTaskHelpers.
        /// </summary>
        private new IntegralApplication mApplication = null;
        private ExportTask_ProgressPage mExportProgressPage = null;
        private IContextManager mOutputContextManager = null;
        /// <summary>
        /// Export range offsets in ticks; -1 means not chosen yet, so the start and stop pages fall
        /// back to the transport's current position and duration.
        /// </summary>
        private long mExportStart = -1;
        private long mExportStop = -1;
        /// <summary>
        /// Copied from the image setup page just before ExportImage runs; ExportImage forces best
        /// fit when exactly one panel item is selected.
        /// </summary>
        private bool mImageOverlay = true;
        private bool mImageBestFit = true;
        /// <summary>
        /// Streams picked on the stream selection page; for any format other than XPA, the progress
        /// page helper trims this list to a single stream.
        /// </summary>
        private List<IStream> mSelectedStreams = new List<IStream>();
        private ISearch mSelectedSearch;
        /// <summary>
        /// The panel whose render group is swapped out during the export, with its original group
        /// in mSearchRenderGroup, so OnWizardEndRun can put the original back.
        /// </summary>
        private IRenderPanel mSelectedRenderPanel = null;
        /// <summary>
        /// File name the user sees for video output; with EXE conversion the search writes to a
        /// sibling "_.xpa" file instead, so this can differ from the search's ExportFileName.
        /// </summary>
        private string mVideoFileName = string.Empty;
        private RenderGroup mSearchRenderGroup = null;
        private readonly string[] FILE_FILTER = new string[] { "XPA Files (*.xpa)|*.xpa", "EXE Files (*.exe)|*.exe", "AVI Files (*.avi)|*.avi" };

        public ExportWizard()
        {
            Name = Syraro.Properties.Resources.Export_Name;
            Description = Syraro.Properties.Resources.Export_Description;
            Icon = App.CreateImageSource("Export_Image.png");
        }

        /// <summary>
        /// Enables Next on the stream page only when at least one stream is selected, and on the
        /// file page only when the name is non-null and non-empty; other pages and commands defer
        /// to the base class.
        /// </summary>
        protected override bool OnWizardCanExecute(System.Object page, ICommand command, object parameter)
        {
            if (page is ExportStreamSelectionPage)
            {
                ExportStreamSelectionPage sspage = page as ExportStreamSelectionPage;
                if (command == DialogCommands.Next)
                {
                    if (sspage.SelectedStreams.Count > 0)
                        return true;
                    return false;
                }
            }
            else if (page is ExportVideoSelectFilePage)
            {
                ExportVideoSelectFilePage sfpage = page as ExportVideoSelectFilePage;
                if (command == DialogCommands.Next)
                {
                    if (sfpage.ExportFileName == null) return false;
                    if (sfpage.ExportFileName.Length < 1) return false;
                }
            }
            return base.OnWizardCanExecute(page, command, parameter);
        }

        protected override void OnWizardStartRun(IntegralApplication application)
        {
            // Looks up the output context manager by the "CONTEXT_OUTPUT" key; every helper below
            // passes it together with mApplication.
            IContextManager outputContextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);
            mApplication = application;
            mOutputContextManager = outputContextManager;
        }

        /// <summary>
        /// A null page means the wizard is starting; a null return ends the wizard. The wait cursor
        /// stays on the current page, or the main page, while the next page is built.
        /// </summary>
        protected override object GetNextPage(System.Object page, string result)
        {
            using (CursorChanger cursorChanger = new CursorChanger((page as DependencyObject) ?? Application.MainPage, Cursors.Wait))
            {
                if (page == null)
                {
                    // On the first step, defaults the search's export target to Export.xpa in the
                    // user's Personal (Documents) folder, so a target exists even before the file
                    // page is shown.
                    mSelectedSearch = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager);

                    if (mSelectedSearch != null)
                    {
                        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        mSelectedSearch.ExportFileName = String.Format("{0}\\{1}",
                                                                          folderPath,
                                                                          "Export.xpa");
                    }
                    return GetExportTask_SetupPage();
                }
                else if (page is ExportSetupPage)
                {
                    ExportSetupPage esPage = page as ExportSetupPage;
                    // The image branch ends after one more page; any other export type starts the
                    // video page sequence.
                    if (esPage != null && esPage.ExportType == ExportTypeXAML.EXPORT_IMAGE)
                    {
                        ExportImageSetupPage efPage = new ExportImageSetupPage();
                        efPage.SelectedSearch = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager);
                        return efPage;
                    }
                    else
                    {
                        return new ExportVideoFormatSelectPage();
                    }
                }
                else if (page is ExportVideoFormatSelectPage)
                {
                    if (result == DialogCommands.Back.Name)
                        return GetExportTask_SetupPage();
                    else
                    {
                        // SetFilename has to run before the next page is chosen, because the file
                        // name page it builds reads mVideoFileName; for CD output it generates a
                        // temporary name.
                        bool writeToCd = ExportVideoFormatSelectPage.WriteToCd;
                        SetFilename(writeToCd);
                        object nextPage = null;

                        // E-mail options come first when selected; CD output skips the file name
                        // page and goes straight to stream selection; otherwise the user picks a
                        // file name.
                        if (ExportVideoFormatSelectPage.SendViaEmail)
                            nextPage = GetExportTask_EmailOptionsPage();
                        else if (ExportVideoFormatSelectPage.WriteToCd)
                            nextPage = GetExportTask_CameraSelectionPage();
                        else
                            nextPage = GetExportTaks_SelectFileNamePage();

                        return nextPage;
                    }
                }
                else if (page is ExportVideoViaEmailPage)
                {
                    object nextPage = null;
                    ExportVideoViaEmailPage evePage = page as ExportVideoViaEmailPage;
                    if (result == DialogCommands.Back.Name)
                        nextPage = new ExportVideoFormatSelectPage();
                    else
                    {
                        // Continues after the e-mail page along the same route as the format page
                        // would have taken.
                        if (ExportVideoFormatSelectPage.WriteToCd)
                            nextPage = GetExportTask_CameraSelectionPage();
                        else
                            nextPage = GetExportTaks_SelectFileNamePage();
                    }
                    return nextPage;
                }
                else if (page is ExportVideoSelectFilePage)
                {
                    ExportVideoSelectFilePage filePage = page as ExportVideoSelectFilePage;
                    if (result == DialogCommands.Back.Name)
                    {
                        object nextPage = null;
                        // Back returns to whichever page led here: the e-mail page if e-mail was
                        // chosen, otherwise the format page.
                        if (ExportVideoFormatSelectPage.SendViaEmail)
                            nextPage = GetExportTask_EmailOptionsPage();
                        else
                            nextPage = new ExportVideoFormatSelectPage();
                        return nextPage;
                    }

                    // Asks before overwriting an existing file; any answer other than Yes keeps
                    // the user on the file page.
                    if (System.IO.File.Exists(filePage.ExportFileName))
                    {
                        TaskDialog cdlg = new TaskDialog();
                        string tdresult;
                        cdlg.Icon = App.CreateImageSource("Question_Image.png");
                        cdlg.Title = Syraro.Properties.Resources.ConfirmFileOverwrite_Title;
                        cdlg.MainInstruction = Syraro.Properties.Resources.ConfirmFileOverwrite_MainInstruction;
                        cdlg.Information = Syraro.Properties.Resources.ConfirmFileOverwrite_Information;
                        cdlg.ShowInTaskbar = false;
                        cdlg.Width = 400;
                        cdlg.Commands.Add(DialogCommands.Yes);
                        cdlg.Commands.Add(DialogCommands.No);
                        tdresult = cdlg.ShowDialog();

                        if (tdresult != DialogCommands.Yes.Name)
                        {
                            return filePage;
                        }
                    }

                    if (mSelectedSearch != null)
                    {
                        // For EXE conversion, the search writes to an intermediate XPA next to the
                        // chosen file. For example, "C:\out\clip.exe" split on "clip.exe" leaves
                        // "C:\out\", which is joined with "clip" and "_.xpa" to give
                        // "C:\out\clip_.xpa".
                        if (ExportVideoFormatSelectPage.ConvertToExe) 
                        {
                            mVideoFileName = filePage.ExportFileName;

                            string s = filePage.ExportFileName;
                            string n = Path.GetFileNameWithoutExtension(s);
                            string f = Path.GetFileName(s);
                            string[] split = s.Split(new string[] { f }, 2,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            string newFilename = split[0] + n + "_.xpa";
                           
                            mSelectedSearch.ExportFileName = newFilename;
                            
                        }
                        else
                        {
                            mVideoFileName = filePage.ExportFileName;
                            mSelectedSearch.ExportFileName = filePage.ExportFileName;
                        }
                    }
                    // After a file is chosen, the stream selection page follows.
                    return GetExportTask_CameraSelectionPage();
                }
                else if (page is ExportImageSetupPage)
                {
                    ExportImageSetupPage imagePage = page as ExportImageSetupPage;
                    if (result == DialogCommands.Back.Name)
                    {
                        return GetExportTask_SetupPage();
                    }

                    // The image options are copied, the image is exported at once, and returning
                    // null closes the wizard.
                    mImageOverlay = imagePage.IsOverlay;
                    mImageBestFit = imagePage.IsBestFit;

                    ExportImage();

                    return null;
                }
                else if (page is ExportStreamSelectionPage)
                {
                    if (result == DialogCommands.Back.Name)
                    {
                        object nextPage = null;
                        // Back mirrors the forward route to this page: e-mail with CD came from
                        // the e-mail page, e-mail without CD came through the file page, CD alone
                        // came from the format page, and neither came through the file page.
                        if (ExportVideoFormatSelectPage.SendViaEmail)
                        {
                            if(ExportVideoFormatSelectPage.WriteToCd)
                                nextPage = GetExportTask_EmailOptionsPage();
                            else
                                nextPage = GetExportTaks_SelectFileNamePage();
                        }
                        else if(ExportVideoFormatSelectPage.WriteToCd)
                            nextPage = new ExportVideoFormatSelectPage();
                        else
                            nextPage = GetExportTaks_SelectFileNamePage();

                        return nextPage;
                    }

                    ExportStreamSelectionPage streamPage = page as ExportStreamSelectionPage;
                    if (streamPage != null)
                        mSelectedStreams = streamPage.SelectedStreams;

                    // Hides the transport controls on the selected panels while the start and stop
                    // positions are picked; the Back branch of the start page and the stop page's
                    // forward step show them again.
                    SetRenderPanelTransportVisibility(false);

                    return GetExportTask_StartVideoPage();
                }
                else if (page is ExportVideoStartPage)
                {
                    // The positions are saved before Back is checked, so going back and returning
                    // keeps the range the user set.
                    mExportStart = (page as ExportVideoStartPage).CurrentPosition;
                    mExportStop = (page as ExportVideoStartPage).StopPosition;
                    
                    if (result == DialogCommands.Back.Name)
                    {
                        SetRenderPanelTransportVisibility(true);
                        return GetExportTask_CameraSelectionPage();
                    }

                    return GetExportTask_EndVideoPage();
                }
                else if (page is ExportVideoStopPage)
                {
                    // The start comes from the stop page's own copy, and the stop comes from its
                    // current position.
                    mExportStart = (page as ExportVideoStopPage).ExportStart;
                    mExportStop = (page as ExportVideoStopPage).CurrentPosition;

                    if (result == DialogCommands.Back.Name)
                        return GetExportTask_StartVideoPage();
                    
                    ExportVideoStopPage stopPage = page as ExportVideoStopPage;

                    // Shows the transport again before the export starts.
                    SetRenderPanelTransportVisibility(true);

                    ExportTask_ProgressPage progressPage = null;
                    try
                    {
                        // If building the progress page throws, that page is disposed and the
                        // error is shown and logged; control then leaves the branch and the final
                        // return of null ends the wizard.
                        progressPage = GetExportTask_ProgressPage() as ExportTask_ProgressPage;
                        return progressPage;
                    }
                    catch(Exception ex)
                    {
                        if (progressPage != null) progressPage.Dispose();

                        OnWizardException(ex);
                        result = DialogCommands.Close.Name;
                    }
                }
                else if (page is ExportTask_ProgressPage)
                    (page as ExportTask_ProgressPage).Dispose();
            }
            return null;
        }

        /// <summary>
        /// Reports an export that could not start: the error is shown and written to the log.
        /// </summary>
        private void OnWizardException(Exception ex)
        {
            ApplicationTaskHelpers.ShowErrorMessage(Properties.Resources.Export_Name, ex.Message);
            if (EventLogger.DefaultLogger != null)
                EventLogger.DefaultLogger.WriteEntry(ex);
        }

        /// <summary>
        /// Sets mVideoFileName and the search's export target. The extension is whatever follows
        /// the last dot of the file page's current name, so "clip.avi" yields "avi".
        /// </summary>
        private void SetFilename(bool useTempName)
        {

            string filename = string.Empty;
            string xpaFilename = string.Empty;

            ExportVideoSelectFilePage filePage = GetExportTaks_SelectFileNamePage() as ExportVideoSelectFilePage;

            string[] filSplit = filePage.ExportFileName.Split(new char[] {'.'});
            string ext = filSplit[filSplit.Length - 1];

            if (useTempName)
            {
                // A CD temporary name is built as Documents\DranetiaExport~ plus the digits of the
                // current tick count that remain after the first ten are removed, followed by the
                // extension.
                filename = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                filename = filename + "\\" + TEMP_ID + DateTime.Now.Ticks.ToString().Remove(0, 10);
                filename = filename + "." + ext;
                xpaFilename = filename;
            }
            else if (mVideoFileName.Contains(TEMP_ID))
            {
                // When the previous name was a generated temporary one and CD is no longer chosen,
                // the file page's current directory and default file name are used instead.
                filename = ExportVideoSelectFilePage.CurrentDirectory;
                filename = filename + "\\" + filePage.mDefaultFileName;
                xpaFilename = filename;
            }
            else
            {
                // Otherwise the user's name is kept, and so is the search's existing target when
                // there is one.
                filename = mVideoFileName;
                xpaFilename = mSelectedSearch != null ? mSelectedSearch.ExportFileName : filename;
            }

            if (ExportVideoFormatSelectPage.ConvertToExe)
            {
                // This applies the same "_.xpa" rewrite as the file page branch, giving the XPA a
                // name next to the EXE.
                if (filename != String.Empty && xpaFilename != string.Empty)
                {
                    string n = Path.GetFileNameWithoutExtension(filename);
                    string f = Path.GetFileName(filename);
                    string[] split = filename.Split(new string[] { f }, 2,
                                                     StringSplitOptions.RemoveEmptyEntries);
                    string newFilename = split[0] + n + "_.xpa";

                    xpaFilename = newFilename;
                }

            }
            mVideoFileName = filename;
            if (mSelectedSearch != null)
                mSelectedSearch.ExportFileName = xpaFilename;
        }

        /// <summary>
        /// Disposes any progress page still open so that a cancelled export releases it.
        /// </summary>
        protected override void OnWizardCancelled(IntegralApplication application)
        {
            if (mExportProgressPage != null)
            {
                mExportProgressPage.Dispose();
                mExportProgressPage = null;
            }
            base.OnWizardCancelled(application);
        }

        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            // Restores the transport, disposes the progress page and unexports the streams;
            // unexport errors are shown rather than rethrown so that the cleanup continues.
            SetRenderPanelTransportVisibility(true);

            if (mExportProgressPage != null)
            {
                mExportProgressPage.Dispose();
                mExportProgressPage = null;
            }

            if (mSelectedSearch != null)
            {
                try
                {
                    mSelectedSearch.UnexportAllStreams();
                }
                catch (Exception ex)
                {
                    ErrorDebug.ShowException(ex);
                }
            }

            if (mSearchRenderGroup != null)
            {
                // Puts back the render group saved by GetExportTask_ProgressPage.
                mSelectedRenderPanel.RenderGroup = mSearchRenderGroup;
            }
            
            if (mSelectedSearch != null)
            {
                // Resets the stop position to the full duration, which clears the export range,
                // then restarts playback from the beginning.
                mSelectedSearch.StopPosition = mSelectedSearch.Duration;
                mSelectedSearch.Pause();
                mSelectedSearch.PlayBOF();
                mSelectedSearch.Play();
            }


            base.OnWizardEndRun(application, cancelled);
        }



        #region page creation helpers
        /// <summary>
        /// Pauses the selected search's transport, so playback is paused while the export is set
        /// up.
        /// </summary>
        private object GetExportTask_SetupPage()
        {
            ExportSetupPage page = new ExportSetupPage();

            ISearch search = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager);
            if (search != null)
            {
                search.Transport.Pause();
            }

            return page;
        }

        /// <summary>
        /// The stream page receives the chosen video type, the selected search and the selected
        /// render panel items to offer as choices.
        /// </summary>
        private object GetExportTask_CameraSelectionPage()
        {
            ExportStreamSelectionPage page = new ExportStreamSelectionPage(
                ExportVideoFormatSelectPage.ExportVideoType,
                ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager),
                ApplicationTaskHelpers.GetSelectedRenderPanelItems(mApplication, mOutputContextManager));
            return page;
        }

        private object GetExportTask_EmailOptionsPage()
        {
            ExportVideoViaEmailPage page = new ExportVideoViaEmailPage();

            return page;
        }

        /// <summary>
        /// The start position defaults to the transport's current position until one has been
        /// chosen; the stop position is passed only once it is set.
        /// </summary>
        private object GetExportTask_StartVideoPage()
        {
            ExportVideoStartPage page = new ExportVideoStartPage();
            ISearch search = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager);
            page.SelectedSearch = search;
            IRenderPanel[] rps = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(mApplication, mOutputContextManager);
            page.SelectedRenderPanel = rps.Length > 0 ? rps[0] : null;
            if (mExportStart == -1) page.CurrentPosition = search.Transport.CurrentPosition.Ticks;
            else page.CurrentPosition = mExportStart;
            if (!(mExportStop == -1)) page.StopPosition = mExportStop;

            return page;
        }

        /// <summary>
        /// The end position defaults to the transport's duration, so an untouched stop page covers
        /// the rest of the search.
        /// </summary>
        private object GetExportTask_EndVideoPage()
        {
            ExportVideoStopPage page = new ExportVideoStopPage();
            ISearch search = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager);
            page.SelectedSearch = search;
            IRenderPanel[] rps = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(mApplication, mOutputContextManager);
            page.SelectedRenderPanel = rps.Length > 0 ? rps[0] : null;
            page.ExportStart = mExportStart;
            page.CurrentPosition = mExportStop == -1 ? search.Transport.Duration.Ticks : mExportStop;

            return page;
        }

        /// <summary>
        /// Converts the tick offsets into absolute times through the transport, swaps the first
        /// non-empty panel's render group for a fresh one with the same layout, saving the
        /// original, and labels the panel items that show exported streams.
        /// </summary>
        private object GetExportTask_ProgressPage()
        {
            ISearch search = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager);
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(mApplication, mOutputContextManager);
            TimeSpan exportStartRelative = TimeSpan.FromTicks(mExportStart);
            TimeSpan exportStopRelative = TimeSpan.FromTicks(mExportStop);
            DateTime exportStartAbsolute = search.Transport.ConvertAdjustedTimeToAbsoluteTime(exportStartRelative);
            DateTime exportStopAbsolute = search.Transport.ConvertAdjustedTimeToAbsoluteTime(exportStopRelative);
            IRenderPanel[] rps = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(mApplication, mOutputContextManager);
            if (rps.Length > 0)
            {
                mSelectedRenderPanel = rps[0];
                mSearchRenderGroup = mSelectedRenderPanel.RenderGroup;
                mSelectedRenderPanel.RenderGroup = new RenderGroup(mSearchRenderGroup.Layout);
            }

            if (!(ExportVideoFormatSelectPage.ExportVideoType == ExportVideoFormat.XPA))
            {
                // With no list, the first stream of the first selected item is used, or the
                // search's first stream if nothing is selected; a longer list keeps only its first
                // entry.
                if (mSelectedStreams == null)
                {
                    mSelectedStreams = new List<IStream>();
                    if (items.Length > 0)
                        mSelectedStreams.Add(items[0].Streams[0]);
                    else
                        mSelectedStreams.Add(search.Streams[0]);
                }
                else if (mSelectedStreams.Count > 1)
                {
                    IStream strm = mSelectedStreams[0];
                    mSelectedStreams.Clear();
                    mSelectedStreams.Add(strm);
                }

            }

            if (mSelectedRenderPanel != null && mSearchRenderGroup != null)
            {
                bool found = false;
                // Panel item i is matched to the saved group item stored under key i; its text
                // becomes the "Exporting" label when any of that item's streams is selected, and
                // is cleared otherwise.
                for (int i = 0; i < mSelectedRenderPanel.Items.Count; i++)
                {
                    RenderPanelItem item = mSelectedRenderPanel.Items[i];
                    RenderGroupItem groupItem;
                    if (mSearchRenderGroup.Items.TryGetValue(i, out groupItem))
                    {
                        found = false;
                        foreach (IStream stream in groupItem.Streams)
                        {
                            if (mSelectedStreams.Contains(stream))
                            {
                                item.Text = Syraro.Properties.Resources.Exporting;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                            item.Text = null;
                    }
                }
            }

            // Any earlier progress page, for example from going back and forward again, is
            // disposed before a new one is created.
            if (mExportProgressPage != null)
            {
                mExportProgressPage.Dispose();
                mExportProgressPage = null;
            }

            try
            {
                mExportProgressPage = new ExportTask_ProgressPage();
                mExportProgressPage.ExportStartAbsolute = exportStartAbsolute;
                mExportProgressPage.ExportStopAbsolute = exportStopAbsolute;
                mExportProgressPage.SelectedStreams = mSelectedStreams;
                mExportProgressPage.Search = search;
                return mExportProgressPage;
            }
            catch
            {
                // The new page is disposed on failure and the exception is rethrown, so
                // GetNextPage can report it.
                if (mExportProgressPage != null)
                {
                    mExportProgressPage.Dispose();
                    mExportProgressPage = null;
                }
                throw;
            }
        }

        /// <summary>
        /// The starting path is the cached ExportPath when it is non-null and non-empty; otherwise
        /// it is the last mVideoFileName.
        /// </summary>
        private object GetExportTaks_SelectFileNamePage()
        { 
            ISearch search = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mOutputContextManager);
            ExportVideoSelectFilePage page = new ExportVideoSelectFilePage(ExportVideoFormatSelectPage.ExportVideoType, ExportVideoFormatSelectPage.ConvertToExe,
                (LocalCache.Instance.ExportInfo.ExportPath != null &&
                LocalCache.Instance.ExportInfo.ExportPath != String.Empty) ? LocalCache.Instance.ExportInfo.ExportPath : mVideoFileName);
            return page;
        }
        #endregion

        #region set render panel visibility
        /// <summary>
        /// Applies to every non-empty selected panel; RenderPanel instances also get
        /// AutoShowTransport set, so it matches the visibility.
        /// </summary>
        private void SetRenderPanelTransportVisibility(bool vis)
        {
            IRenderPanel[] results = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(Application, null);
            if (results != null)
            {
                foreach (IRenderPanel panel in results)
                {
                    if(panel is RenderPanel)
                        (panel as RenderPanel).AutoShowTransport = vis;
                    panel.IsTransportVisible = vis;
                }
            }
        }
        #endregion

        #region export image
        /// <summary>
        /// Uses the layout of the first non-empty panel, or 1x1 when there is none; if no items are
        /// selected, the PrintTaskSetupPage item list is used instead.
        /// </summary>
        private void ExportImage()
        {
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(mApplication, mOutputContextManager);
            IRenderPanel[] rps = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(mApplication, mOutputContextManager);
            LayoutFormat layoutFormat = LayoutFormat._1x1;

            if (items.Length == 1)
            {
                mImageBestFit = true;
            }

            if (rps != null && rps.Length > 0) layoutFormat = rps[0].LayoutFormat;

            if (items.Length == 0) items = PrintTaskSetupPage.GetRenderPanelItems(mApplication, mOutputContextManager);
            PrintTaskSetupPage.ExportImage(mOutputContextManager,
                   new CompositeImageBuilder(),
                   items,
                   layoutFormat,
                   mImageOverlay,
                   mImageBestFit);
        }
        #endregion
    }
}
