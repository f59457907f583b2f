/*
 * Decides whether, and how, the items selected in the secondary context are shown as video.
 * CanExecute walks every selected node and answers at the first one that qualifies, while
 * OnExecute acts only on the first selected node, so with several nodes selected the two can look
 * at different nodes. Tours and analog output items are handed to RunTourTask and
 * ShowAnalogOutputTask. Sources, streams, stream lists and render groups are placed into a render
 * group of the selected search, analog, tour-editing or live output, or into a new live output
 * when no live output can be selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ObraNia.UI.Windows;
using ObraNia.Sources;
using ObraNia.Sources.Context;
using ObraNia.Sources.UI;
using ObraNia.Context;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    internal class AddToLiveTask : ApplicationTaskBase
    {
        public AddToLiveTask()
        {
            
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // With no secondary context manager the task is disabled.
            var contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", null, specificContext);
            if (contextManager == null) return false;

            // A null application falls back to App.IntegralApplication, which the stream, tour and
            // analog branches below read from.
            if (application == null)
            {
                application = App.IntegralApplication;
                if (application == null) return false;
            }


            // A node that does not qualify falls through to the next one, and false comes only
            // after all have been checked; a Tour node is the exception, since it ends the loop
            // with RunTourTask's answer.
            foreach (IContextNode node in contextManager.SelectedItems)
            {
                //if camera.
                if (node.ContextObject is ISource)
                {
                    var sourceObject = node.ContextObject as ISource;
                    // A source qualifies only when its Type equals Live exactly and it has at
                    // least one camera; a Type that combines Live with other flags fails here,
                    // unlike the stream checks below that test only the Live bit.
                    if (sourceObject.Type == SourceType.Live && sourceObject.Cameras.Count > 0)
                    {
                        return true;
                    }
                }
                else if (node.ContextObject is IEnumerable<IStream>)
                {
                    // This branch comes before the single IStream branch, so an object that is
                    // both a stream list and a stream is judged here; one stream whose source has
                    // the Live flag is enough.
                    foreach (var stream in (node.ContextObject as IEnumerable<IStream>))
                    {
                        if ((stream.Source.Type & SourceType.Live) == SourceType.Live)
                        {
                            return true;
                        }
                    }
                }
                //else if stream.
                else if (node.ContextObject is IStream)
                {
                    var streamObject = node.ContextObject as IStream;

                    // A double-click while a render panel titled "Search" is selected enables the
                    // task for a stream whose recorder's DVR system grants the "Recorded Video
                    // Viewer" right, even if the stream is not live.
                    if (streamObject != null && this.WasDoubleClick && application.OutputManager.SelectedOutput as RenderPanelOutputContent != null && application.OutputManager.SelectedOutput.Text == "Search" && (streamObject.Source as IRecorder).DVRSystem.UserRights.HasRight("Recorded Video Viewer"))
                    {
                        return true;
                    }

                    // Otherwise the stream must come from a live source, and a double-click on the
                    // "Search" tab is excluded, so that case is decided only by the check above.
                    if ((streamObject.Source.Type & SourceType.Live) == SourceType.Live && !(application.OutputManager.SelectedOutput.Text == "Search" && this.WasDoubleClick))
                    {
                        return true;
                    }
                }
                else if (node.ContextObject is RenderGroup)
                {
	                // An empty render group would add nothing, so only a group with items enables
	                // the task.
	                if ((node.ContextObject as RenderGroup).Items.Count > 0) return true;
                }
                else if (node.ContextObject is Tour)
                {
                    // The tour task is marked as double-clicked before it is asked, and its answer
                    // is returned at once, so nodes after a tour are not examined.
                    var task = application.GetTask<RunTourTask>(); if (task != null) task.WasDoubleClick = true;
	                RunTourTask runTourTask = task;
                    return runTourTask.CanExecute(contextManager);
                }
                else if (node.ContextObject is AnalogOutputItem)
                {
                    // If ShowAnalogOutputTask is not found, the loop moves on to the next node.
                    ShowAnalogOutputTask showAnalogOutputTask = application.GetTask<ShowAnalogOutputTask>();
                    if (showAnalogOutputTask != null)
                        return showAnalogOutputTask.CanExecute(contextManager);
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the secondary context straight from application.ContextManagers and does nothing
        /// if it is absent; only the first selected node is used.
        /// </summary>
        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager contextManager = null;
            if (!application.ContextManagers.TryGetValue("CONTEXT_SECONDARY", out contextManager)) return;

            var streams = new List<IStream>();
            IContextNode node = null;
            if (contextManager.SelectedItems.Count > 0)
            {
                node = contextManager.SelectedItems[0];
            }

            if (node != null)
            {
                // Tours and analog output items are executed by their own tasks with the same
                // application, and no streams are collected for them.
                if (node.ContextObject is Tour)
                {
                    RunTourTask task = application.GetTask<RunTourTask>();
                    task.Execute(application);
                }
                else if (node.ContextObject is AnalogOutputItem)
                {
                    ShowAnalogOutputTask task = application.GetTask<ShowAnalogOutputTask>();
                    task.Execute(application);
                }
                else
                {
                    IEnumerable<IStream> itemStreams = null;
                    // Each supported object becomes a stream sequence: a source gives all its
                    // streams, a single stream is wrapped in a one-element array, and a stream
                    // list is used as it is.
                    if (node.ContextObject is ISource) itemStreams = (node.ContextObject as ISource).Streams;
                    else if (node.ContextObject is IStream) itemStreams = new IStream[] { node.ContextObject as IStream };
                    else if (node.ContextObject is IEnumerable<IStream>) itemStreams = node.ContextObject as IEnumerable<IStream>;

                    // A render group yields no streams but is still let through, because the
                    // branches below can assign it as a whole; any other object type ends the task
                    // here.
                    if (itemStreams == null && !(node.ContextObject is RenderGroup)) return;

                    // This search check compares the output's Type with KEY_Search, whereas
                    // CanExecute compares its Text with "Search".
                    if (application.OutputManager.SelectedOutput.Type == PrimaryNavigationContextProvider.KEY_Search)
                    {
                        if (application.OutputManager.SelectedOutput is RenderPanelOutputContent)
                        {
                            RenderPanelOutputContent content = (RenderPanelOutputContent)application.OutputManager.SelectedOutput;
                            ISeekableSource seekable = content.RenderGroup.GetSeekableSource();
                            // The panel is left unchanged in that case.
                            if (seekable != null) return;//cant create new seekable

                            RenderGroup group = null;
                            // A selected render group replaces the panel's group outright;
                            // otherwise the streams are merged by AddToRenderGroup and the
                            // returned group is assigned back, and the return skips the later
                            // output branches.
                            if (node.ContextObject is RenderGroup) group = node.ContextObject as RenderGroup;
                            else group = RenderGroupHelper.AddToRenderGroup(content.RenderGroup, itemStreams);

                            content.RenderGroup = group;
                            return;
                        }
                    }

                    if (application.OutputManager.SelectedOutput is AnalogOutputContent && node.ContextObject is IStream)
                    {
                        AnalogOutputContent output = application.OutputManager.SelectedOutput as AnalogOutputContent;
                        // Streams are added only while the layout has a free cell, meaning more
                        // layout percentages than items; a four-cell layout already holding four
                        // items stops here.
                        if (!(LayoutHelper.GetLayoutFormatPercentages(output.LivePanel.RenderGroup.Layout).Length > output.LivePanel.RenderGroup.Items.Count)) return;
                        // Every stream must come from the output's recorder IP and from its board,
                        // with 32 streams per board and 1-based board numbers: stream 40 gives 40
                        // / 32 = 1, so it fits only BoardNumber 2. A single mismatch cancels the
                        // whole addition.
                        foreach (var stream in itemStreams)
                        {
                            //don't allow live setups to combine streams.
                            if ((stream.Source as INetworkSource).IPAddress != output.itemDetails.RecIp || (stream.Number / 32) != (output.itemDetails.BoardNumber - 1))
                            {
                                return;
                            }
                        }
                        RenderGroup group = RenderGroupHelper.AddToRenderGroup(output.LivePanel.RenderGroup, itemStreams);
                        output.LivePanel.RenderGroup = group;
                    }
                    else if (application.OutputManager.SelectedOutput is EditTourOutputContent && node.ContextObject is IStream)
                    {
                        // In tour editing the streams go into the first RenderPanel found in the
                        // wizard's context; if the selected dashboard is not an
                        // EditTourItemWizard, nothing happens.
                        EditTourItemWizard wizard = application.OutputManager.SelectedDashboard as EditTourItemWizard;
                        if (wizard != null)
                        {
                            foreach (var nd in wizard.Context)
                            {
                                if (nd.ContextObject is RenderPanel)
                                {
                                    RenderPanel renderPanel = nd.ContextObject as RenderPanel;
                                    RenderGroup group = renderPanel.RenderGroup;
                                    group = RenderGroupHelper.AddToRenderGroup(group, itemStreams);
                                    // The panel is reassigned only when AddToRenderGroup returned
                                    // a different group, so an unchanged group is not set again.
                                    if (!group.Equals(renderPanel.RenderGroup))
                                    {
                                        renderPanel.RenderGroup = group;
                                    }
                                    break;
                                }
                            }                            
                        }
                    }
                    else if (application.OutputManager.SelectOutput(PrimaryNavigationContextProvider.KEY_Live))
                    {
                        // After the live output is selected, the first RenderPanelOutputContent in
                        // Outputs receives the streams, unless the selected output is itself a
                        // render panel, in which case only that one is used; the loop stops after
                        // one panel.
                        foreach (IOutputContent content in application.OutputManager.Outputs)
                        {
                            if (content is RenderPanelOutputContent)
                            {
                                if (application.OutputManager.SelectedOutput is RenderPanelOutputContent)
                                {
                                    if (content != application.OutputManager.SelectedOutput) continue;
                                }
                                RenderPanelOutputContent panel = (RenderPanelOutputContent)content;
                                RenderGroup group = null;
                                if (node.ContextObject is RenderGroup) group = node.ContextObject as RenderGroup;
                                else group = RenderGroupHelper.AddToRenderGroup(panel.RenderGroup, itemStreams);
                                panel.RenderGroup = group;
                                break;
                            }
                        }
                    }
                    else//default mode
                    {
                        // When no live output could be selected, a new live tab is built with a
                        // render group generated from the node's object and set as an output.
                        RenderPanelOutputContent panelContent = new RenderPanelOutputContent();
                        panelContent.Text = Properties.Resources.OutputTabTitle_Live;
                        panelContent.Type = PrimaryNavigationContextProvider.KEY_Live;
                        panelContent.RenderGroup = RenderGroupHelper.GenerateRenderGroup(node.ContextObject);
                        application.OutputManager.SetOutput(panelContent);
                    }
                }
            }
        }
    }
}
