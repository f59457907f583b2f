/*
 * Handles drops of streams or systems onto the search playback panel and restarts the current
 * search with the dropped inputs. IsDropSupported decides the drag effect. Systems become render
 * groups with every stream that fails SearchSetupDragDropExtension.CanSearch removed, and are
 * accepted only if a stream remains. Single streams are accepted only if they are searchable and
 * not already an input, and both paths need a current search that is neither exporting nor busy.
 * NotifyDrop builds the new render group, stops the search, rewrites its InputStreams and starts
 * it again asynchronously; on completion, the handler swaps in the results group and updates
 * SearchNoResultsRenderExtension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using Integral.ErrorHandler;

namespace Syraro
{
    class SearchPlaybackDragDropExtension : IDragDropExtension
    {
        #region IDragDropExtension Members

        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            // handled is true for every IStream or IIntegralSystem, so those drops are claimed
            // even when the effect stays None; any other data returns false.
            effect = DragDropEffects.None;
            handled = data is IStream || data is IIntegralSystem;
            if (handled)
            {
                var app = App.IntegralApplication;
                // With no application or no current search, the drop is claimed but refused
                // (effect None).
                if (app == null)
                    return true;

                var search = ApplicationTaskHelpers.GetCurrentSearch(app, null);
                if (search == null)
                    return true;

                if (data is IIntegralSystem)
                {
                    // The dropped object may already be a RenderGroup; otherwise a group is
                    // generated from the system.
                    var rg = data as RenderGroup;
                    RenderGroup newItem = rg;
                    if (newItem == null)
                        newItem = RenderGroupHelper.GenerateRenderGroup(data);

                    if (newItem != null)
                    {
                        this.ScrubRenderGroup(newItem);
                        bool hasStream = false;
                        foreach (var ngi in newItem.Items.Values)
                        {
                            if (ngi.Streams.Count > 0)
                            {
                                hasStream = true;
                                break;
                            }
                        }

                        if (hasStream && !search.IsExporting && !search.IsBusy)
                        {
                            // data is replaced by the scrubbed group, so NotifyDrop receives a
                            // RenderGroup and takes its group path.
                            data = newItem;
                            effect = DragDropEffects.Copy;
                        }
                    }
                    return true;
                }
                else
                {
                    if (!SearchSetupDragDropExtension.CanSearch(data as IStream))
                        return true;

                    IStream s = data as Stream;
                    // Wrapping the stream in a RenderGroupItem and taking that item's first stream
                    // gives the form that is compared against the search's InputStreams.
                    var rgi = new RenderGroupItem(s);
                    s = rgi.Streams[0];

                    // A stream that is already an input, or a search that is exporting or busy,
                    // leaves the effect at None.
                    if (!search.InputStreams.Contains(s) && !search.IsExporting && !search.IsBusy)
                    {
                        effect = DragDropEffects.Copy;
                        return true;
                    }
                    else
                        return true;
                }
            }
            return false;
        }

        public void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            effect = DragDropEffects.None;
            handled = true;

            List<IStream> listOfStreams = new List<IStream>();

            // A RenderGroup here is what IsDropSupported passes on for a system drop; any other
            // data is handled as a single stream.
            bool isOtherRendering = data is RenderGroup;

            var app = App.IntegralApplication;
            if (app == null)
                return;

            // Starts from the panel's current group; index is the slot the stream was dropped on
            // and is used later when that slot is replaced.
            RenderGroup renderGroupCopy = panel.RenderGroup;
            int index = panel.Items.IndexOf(item);

            var search = ApplicationTaskHelpers.GetCurrentSearch(app, null);

            if (isOtherRendering)
            {
                var rg = data as RenderGroup;

                // Yes replaces the panel's group with the dropped one. No, which is also the
                // default, adds to the current group the dropped cameras that are not already
                // inputs.
                var dlg = MessageBox.Show(Properties.Resources.ReplaceVideoStreams, Properties.Resources.ReplaceVideoStreamsCaption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if(dlg == MessageBoxResult.No)
                {
                    var streams = from ngi in rg.Items.Values select ngi.Streams;
                    var si = new StreamCollection();
                    foreach (var stream in streams)
                    {
                        foreach (var s in stream)
                        {
                            if (s is ICamera && !(search.InputStreams.Contains(s)))
                                si.Add(s);
                        }
                    }
                    renderGroupCopy = RenderGroupHelper.AddToRenderGroup(renderGroupCopy, si);
                }
                else
                    renderGroupCopy = rg;

                // Every stream of the resulting group goes into the new input list.
                foreach (var ngi in renderGroupCopy.Items.Values)
                {
                    ngi.Streams.ForEach(strm => listOfStreams.Add(strm));
                }
            }

            // For a single-stream drop, the list holds just that stream.
            if (listOfStreams.Count == 0 && data is ObraNia.Sources.IStream)
                listOfStreams.Add(data as ObraNia.Sources.IStream);

            if (search != null && listOfStreams.Count > 0)
            {
                effect = DragDropEffects.Copy;
                handled = true;

                // The resumer is kept until the search completes and is disposed in the completion
                // handler.
                var resumer = new SearchResumer(search, true, false);

                var si = new StreamCollection();


                // The running search is stopped and any pending asynchronous run is cancelled
                // before its inputs change.
                search.Stop();
                search.PerformSearchAsyncCancel();

                foreach (var stream in listOfStreams)
                {
                    si.Add(stream);

                    // A network camera's associated audio channel is added next to it when its DVR
                    // system cannot be found or the user holds the ViewAlerts right.
                    if (stream is ICamera)
                    {
                        var cam = stream as ICamera;
                        var aCam = cam.AssociatedAudioChannel;
                        var ip = cam.Source as INetworkEndpoint;
                        if (ip != null && aCam != null)
                        {
                            var system = SystemFactory.FindSystem<IDVRSystem>(ip.IPAddress, ip.Port, ip.Username);
                            if (system == null || system.UserRights.HasRight(system, UserRightList.ViewAlerts))
                                si.Add(aCam);
                        }
                    }

                }

                renderGroupCopy = RenderGroupHelper.GenerateLiveRenderGroup(renderGroupCopy);
                // si (the stream plus any audio) is used only for a single-stream drop, where it
                // replaces the slot at index; a group drop keeps the group as built.
                if (!isOtherRendering)
                    renderGroupCopy = RenderGroupHelper.ReplaceInRenderGroup(renderGroupCopy, new StreamCollection[] { si }, index);

                // InputStreams is rebuilt from every item of the final group; items without an
                // identifier (UniqueId 0) are given one first.
                search.InputStreams.Clear();
                foreach (var ngi in renderGroupCopy.Items.Values)
                {
                    if (ngi.UniqueId == 0)
                        ngi.AssignUniqueIdentifier();

                    search.InputStreams.AddRange(ngi.Streams);
                }

                // Declared as null before it is assigned so the lambda can refer to itself and
                // unsubscribe after it runs, which makes it a one-shot handler.
                System.ComponentModel.AsyncCompletedEventHandler searchComplete = null;
                searchComplete = (sender, e) =>
                   {
                       if (panel is RenderPanel)
                       {
                           var rpanel = panel as RenderPanel;
                           // The no-results extension gets the input group so it can tell which
                           // slots had streams.
                           var norel = rpanel.GetRegisteredRenderExtension<SearchNoResultsRenderExtension>();
                           if (norel != null)
                               norel.InputRenderGroup = renderGroupCopy;
                       }

                       // The panel first gets an empty group with the same layout, then the
                       // results group built from the search and the input group.
                       panel.RenderGroup = new RenderGroup(renderGroupCopy.Layout);
                       panel.RenderGroup = RenderGroupHelper.GenerateSearchResultRenderGroup(search, renderGroupCopy);

                       resumer.Dispose();

                       if (searchComplete != null)
                           search.SearchCompleted -= searchComplete;

                       search.SearchProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(this.Search_ProgressChanged);
                   };

                app.MainPage.ShowProgress("Searching...", 0);
                // Both handlers are attached before PerformSearchAsync starts the search.
                search.SearchCompleted += searchComplete;
                search.SearchProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.Search_ProgressChanged);

                search.PerformSearchAsync();
            }
        }

        private void ScrubRenderGroup(RenderGroup group)
        {
            if (group != null)
            {
                foreach (var ngi in group.Items.Values)
                {
                    // After RemoveAt the next item shifts into slot i, so i steps back. With [a,
                    // b, c] and b not searchable, b is removed at i = 1, i drops to 0, and the
                    // loop then checks c at 1.
                    for (int i = 0; i < ngi.Items.Count; i++)
                    {
                        if (!SearchSetupDragDropExtension.CanSearch(ngi.Items[i].Stream))
                        {
                            ngi.Items.RemoveAt(i);
                            --i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards search progress to the main page's progress display when both the application
        /// and the page exist.
        /// </summary>
        private void Search_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            string toolTip = "Searching...";
            var app = App.IntegralApplication;
            if (app != null)
            {
                var mainPage = app.MainPage;
                if (mainPage != null)
                    mainPage.ShowProgress(toolTip, e.ProgressPercentage);
            }
        }

        public void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data)
        {

        }

        #endregion
    }
}
