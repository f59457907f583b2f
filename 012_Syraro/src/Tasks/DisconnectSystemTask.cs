/*
 * Disconnects the selected, currently connected systems, first clearing their recorder streams
 * from open render panels and the searches that play them. CanExecute and OnExecute both read the
 * selection from either the secondary context (context nodes) or the output context (typed
 * selected items). OnExecute collects the connected systems and runs the three-argument
 * ConfirmDisconnect before starting any disconnection. ConfirmDisconnect matches each panel stream
 * to a system by comparing source names with the names of that system's recorders. It asks the
 * user only when a stream is affected, then edits render groups and searches and closes panels
 * left with no streams. SilentDisconnect runs the same cleanup without the dialog and without
 * disconnecting anything.
 */
using System;
using System.Collections.Generic;

using ObraNia.Context;
using ObraNia.UI.Windows;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;
using Integral.Common.Utility;

using Syraro.Properties;

using System.Windows.Input;

namespace Syraro.Tasks
{
    /// <summary>
    /// Provides a means to disconnect a system.
    /// </summary>
    internal class DisconnectSystemTask : ApplicationTaskBase
    {
        /// <summary>
        /// Initializes a new instance of the DisconnectSystemTask class.
        /// </summary>
        public DisconnectSystemTask()
        {
            // Name, category, description and image come from the project resources, so the task
            // shows localized text and an icon.
            Name = Resources.DisconnectSystem_Name;
            Category = Resources.Category_TabItem;
            Description = Resources.DisconnectSystem_Description;
            Image = App.CreateImageSource("DisconnectSystem_Image.png");
        }

        /// <summary>
        /// Determines whether this task can execute under the current application conditions.
        /// </summary>
        /// <param name="application">The application in which to execute this task.</param>
        /// <param name="specificContext">Context object specicified when executed by a callee instead of user-triggered command.</param>
        /// <returns>True if the task can be executed by the application; otherwise false.</returns>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Both contexts are resolved, so the task is enabled whether the selection lives in
            // the output view or in the secondary tree; without either there is nothing to
            // inspect.
            IContextManager outputContext = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            IContextManager secondaryContext = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, specificContext);
            if (outputContext == null && secondaryContext == null)
                return false;

            // The output selection is read through the output context only; the application
            // argument is left null here.
            IEnumerable<IIntegralSystem> selectedSystems = ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(null, outputContext);

            // One connected system in the selection is enough to enable the task; disconnected
            // ones are ignored.
            foreach (IIntegralSystem system in selectedSystems)
            {
                if (system.IsConnected)
                    return true;
            }

            // The secondary selection holds context nodes, so each node's context object must be
            // checked for the concrete IntegralSystem type.
            if (secondaryContext != null)
            {
                foreach (IContextNode node in secondaryContext.SelectedItems)
                {
                    if (node.ContextObject is IntegralSystem)
                    {
                        IntegralSystem system = node.ContextObject as IntegralSystem;
                        if (system.IsConnected)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// When overridden in a derived class, performs the actual work this task was intended to accomplish.
        /// </summary>
        /// <param name="application">The Integral application in which to run this task.</param>
        protected override void OnExecute(IntegralApplication application)
        {
            List<IIntegralSystem> systemsToDisconnect = new List<IIntegralSystem>();

            // The active context manager decides where the selection is read; when none is active,
            // the output context is used.
            IContextManager manager = application.ActiveContextManager ?? application.ContextManagers["CONTEXT_OUTPUT"];

            // The secondary context is picked by name. Any other manager, including one named
            // differently, falls through to the output selection.
            if (manager.Name == "CONTEXT_SECONDARY")
            {
                foreach (IContextNode node in manager.SelectedItems)
                {
                    if (node.ContextObject is IntegralSystem)
                    {
                        IntegralSystem system = node.ContextObject as IntegralSystem;
                        if (system.IsConnected)
                            systemsToDisconnect.Add(node.ContextObject as IntegralSystem);
                    }
                }
            }
            else
            {
                // Here the selection is read through the application rather than through the
                // chosen manager.
                foreach (IIntegralSystem s in ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(application, null))
                {
                    if (s.IsConnected)
                        systemsToDisconnect.Add(s);
                }
            }

            // With no connected system selected, nothing happens and no dialog is shown.
            if (systemsToDisconnect.Count > 0)
            {
                // Disconnection begins only after ConfirmDisconnect returns true. It returns false
                // only when the user declines the dialog, and by then the panels are left
                // untouched.
                if (ConfirmDisconnect(application, systemsToDisconnect))
                {
                    ConnectionManager cm = application.ConnectionManager;
                    foreach (IIntegralSystem s in systemsToDisconnect)
                    {
                        cm.BeginDisconnection(s);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the streams of the specified systems from the open outputs without displaying the confirmation dialog.
        /// </summary>
        /// <param name="application">The application whose outputs are updated.</param>
        /// <param name="systems">The systems about to be disconnected.</param>
        public void SilentDisconnect(IntegralApplication application, IEnumerable<IIntegralSystem> systems)
        {
            // useGui false skips the dialog, so panels and searches are updated at once. The
            // result is ignored, and no disconnection is started here.
            ConfirmDisconnect(application, systems, false);
        }

        /// <summary>
        /// Confirms the disconnect operation
        /// </summary>
        /// <param name="application">The application whose outputs are updated.</param>
        /// <param name="systems">The systems about to be disconnected.</param>
        /// <returns>False if the user cancelled; otherwise true.</returns>
        private bool ConfirmDisconnect(IntegralApplication application, IEnumerable<IIntegralSystem> systems)
        {
            return ConfirmDisconnect(application, systems, true);
        }

        /// <summary>
        /// Allows a caller to control whether the confirmation dialog may be shown
        /// </summary>
        /// <param name="application">The application whose outputs are updated.</param>
        /// <param name="systems">The systems about to be disconnected.</param>
        /// <param name="useGui">True to ask the user for confirmation when outputs are affected.</param>
        /// <returns>False if the user cancelled; otherwise true.</returns>
        private bool ConfirmDisconnect(IntegralApplication application, IEnumerable<IIntegralSystem> systems, bool useGui)
        {
            // The three dictionaries and the list collect every change first; nothing visible is
            // modified until the user has confirmed.
            IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
            // The systems are copied into a list because they are enumerated once for every stream
            // in every panel.
            List<IIntegralSystem> systemsToDisconnect = new List<IIntegralSystem>(systems);
            Dictionary<IOutputContent, RenderGroup> expandedPanelRenderGroups = new Dictionary<IOutputContent, RenderGroup>();
            Dictionary<IRenderPanel, ISearch> affectedPanels = new Dictionary<IRenderPanel, ISearch>();
            Dictionary<ISearch, SearchState> searchStates = new Dictionary<ISearch, SearchState>();
            List<IStream> affectedStreams = new List<IStream>();

            if (outputManager != null)
            {
                foreach (IOutputContent output in outputManager.Outputs)
                {
                    // Only render panels carry streams, so other output types are skipped.
                    if (!(output is IRenderPanel))
                        continue;

                    // A copy of the panel's render group is edited, so the panel keeps its current
                    // layout if the user cancels.
                    RenderGroup renderGroup = (output as IRenderPanel).RenderGroup;
                    if (renderGroup != null)
                        renderGroup = new RenderGroup(renderGroup);

                    foreach (RenderPanelItem item in (output as IRenderPanel).Items)
                    {
                        if (item.StreamRenderInfos.Count > 0)
                        {
                            foreach (IStreamRenderInfo si in item.StreamRenderInfos)
                            {
                                foreach (IIntegralSystem s in systemsToDisconnect)
                                {

                                    // For a seekable source with a parent stream, the parent's
                                    // source name is compared. For example, if the parent source
                                    // is named "B" and the system has recorders "A" and "B", the
                                    // stream matches on "B".
                                    ISource stiSource = si.Source;
                                    if (stiSource is ISeekableSource && si.Stream.Parent != null)
                                        stiSource = si.Stream.Parent.Source;

                                    foreach (IRecorder r in s.DvrSystem.Recorders)
                                    {
                                        if (stiSource.Name == r.Name)
                                        {
                                            // break only stops checking further recorders for this
                                            // system; the remaining systems are still compared
                                            // against the same stream.
                                            affectedStreams.Add(si.Stream);

                                            // Each panel keeps one search, so when several
                                            // matching streams come from searches, the last one
                                            // seen is stored.
                                            if (si.Source is ISearch)
                                                affectedPanels[item.Owner] = si.Source as ISearch;

                                            // The removal is applied to a copy of the panel's
                                            // render group. That copy is stored and assigned
                                            // later, which makes the panel refresh.
                                            renderGroup.Items.Remove(item.DestinationIndex);
                                            expandedPanelRenderGroups[output] = renderGroup;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Plain streams of the item go through the same name match as the render
                        // infos above, with the same effects.
                        if (item.Streams.Count > 0)
                        {
                            foreach (IStream stream in item.Streams)
                            {
                                foreach (IIntegralSystem s in systemsToDisconnect)
                                {

                                    ISource streamSource = stream.Source;
                                    if (streamSource is ISeekableSource && stream.Parent != null)
                                        streamSource = stream.Parent.Source;

                                    foreach (IRecorder r in s.DvrSystem.Recorders)
                                    {
                                        if (streamSource.Name == r.Name)
                                        {
                                            affectedStreams.Add(stream);

                                            if (stream.Source is ISearch)
                                                affectedPanels[item.Owner] = stream.Source as ISearch;

                                            renderGroup.Items.Remove(item.DestinationIndex);
                                            expandedPanelRenderGroups[output] = renderGroup;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The dialog appears only when at least one stream would be removed and the caller
                // allows a GUI; otherwise the work goes ahead unasked.
                if (affectedStreams.Count > 0 && useGui)
                {
                    TaskDialog td = new TaskDialog
                    {
                        Icon = App.CreateImageSource("Question_Image.png"),
                        Title = Resources.ConfirmDisconnectSystem_Title,
                        MainInstruction = Resources.ConfirmDisconnectSystem_MainInstruction,
                        Information = Resources.ConfirmDisconnectSystem_Information,
                        MyResizeMode = System.Windows.ResizeMode.NoResize,
                        ShowInTaskbar = false,
                        Width = 400,
                        Commands =
                        {
                            new RoutedUICommandLink(Resources.ConfirmDisconnectSystem_Disconnect_Text, Resources.ConfirmDisconnectSystem_Disconnect_Explanation, DialogCommands.Yes.Name, typeof(DisconnectSystemTask)),
                            new RoutedUICommandLink(Resources.ConfirmDisconnectSystem_Cancel_Text, Resources.ConfirmDisconnectSystem_Cancel_Explanation, DialogCommands.Cancel.Name, typeof(DisconnectSystemTask))
                        }
                    };


                    // Any result other than Yes, including closing the dialog, returns false
                    // before a single panel or search has been changed.
                    if (td.ShowDialog() != DialogCommands.Yes.Name)
                    {
                        return false;
                    }
                }

                // The wait cursor is set before searches are stopped and panels rebuilt.
                Mouse.SetCursor(Cursors.Wait);

                foreach (KeyValuePair<IRenderPanel, ISearch> pair in affectedPanels)
                {
                    // Position, rate and running state are captured before Stop, so playback can
                    // be restored after the streams are removed.
                    SearchState searchState = new SearchState()
                    {
                        Position = pair.Value.CurrentPosition,
                        Rate = pair.Value.Rate,
                        IsRunning = pair.Value.IsRunning
                    };

                    searchStates[pair.Value] = searchState;

                    // stop the search
                    pair.Value.Stop();

                    // pre-emptively take the render extension that might be visible and update it
                    RenderPanel panel = pair.Key as RenderPanel;
                    if (panel != null)
                    {
                        // The registered no-results extension keeps its own input render group, so
                        // the affected items are removed there as well.
                        SearchNoResultsRenderExtension renderExtension = panel.GetRegisteredRenderExtension<SearchNoResultsRenderExtension>();

                        if (renderExtension != null)
                        {
                            RenderGroup preExtensionRenderGroup = renderExtension.InputRenderGroup;
                            
                            if (preExtensionRenderGroup != null)
                            {
                                // The copy is enumerated while items are removed from the
                                // original, so the removals do not disturb the enumeration.
                                RenderGroup expandedRenderGroup = new RenderGroup(preExtensionRenderGroup);

                                foreach (KeyValuePair<int, RenderGroupItem> item in expandedRenderGroup.Items)
                                {
                                    foreach (IStream stream in affectedStreams)
                                    {

                                        // An item is dropped if it holds the affected stream
                                        // itself or that stream's parent.
                                        if (item.Value.Streams.Contains(stream) || item.Value.Streams.Contains(stream.Parent))
                                        {
                                            preExtensionRenderGroup.Items.Remove(item.Key);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // set the expanded render group
                foreach (KeyValuePair<IOutputContent, RenderGroup> pair in expandedPanelRenderGroups)
                {
                    // Assigning the edited copies back to each panel is what makes the removals
                    // take effect on screen.
                    if (pair.Key is IRenderPanel)
                    {
                        (pair.Key as IRenderPanel).RenderGroup = pair.Value;
                    }
                }

                // remove the streams from the search source
                foreach (KeyValuePair<IRenderPanel, ISearch> pair in affectedPanels)
                {
                    foreach (IStream stream in affectedStreams)
                    {

                        // The parent is removed from the search's input streams and the stream
                        // itself from its output streams.
                        pair.Value.InputStreams.Remove(stream.Parent);
                        pair.Value.OutputStreams.Remove(stream);
                    }

                    SearchState searchState = searchStates[pair.Value];

                    // If any streams remain, the search returns to the saved position and resumes
                    // at the saved rate or stays paused, as it was before.
                    if (pair.Value.Streams.Count > 0)
                    {
                        pair.Value.SetCurrentPositionFinal(searchState.Position);

                        if (searchState.IsRunning)
                            pair.Value.Play(searchState.Rate);
                        else
                            pair.Value.Pause();
                    }

                    // if there are no streams left, close the panel
                    else
                    {
                        // With no streams left, the panel's output is found by walking up its
                        // parents and closed, and then the search is disposed.
                        App.IntegralApplication.OutputManager.CloseOutput(GetOutputContent(pair.Key));
                        pair.Value.Dispose();
                    }
                }
            }

            // True is also returned when there is no output manager or when nothing was affected.
            return true;
        }

        /// <summary>
        /// Walks up the WPF or Windows Forms parent chain from the given object until it reaches an
        /// IOutputContent. It returns null on null input, on any other object type, or when the
        /// chain ends without a match.
        /// </summary>
        public static IOutputContent GetOutputContent(object child)
        {
            if (child == null)
                return null;

            if (child is IOutputContent)
                return child as IOutputContent;
            else if (child is System.Windows.FrameworkElement)
                return GetOutputContent((child as System.Windows.FrameworkElement).Parent);
            else if (child is System.Windows.Forms.Control)
                return GetOutputContent((child as System.Windows.Forms.Control).Parent);

            return null;
        }
        #region Nested Types
        /// <summary>
        /// Holds one search's playback state between Stop and the restore after the streams are
        /// removed. It is keyed by search in searchStates.
        /// </summary>
        private struct SearchState
        {
            public TimeSpan Position;
            public double Rate;
            public bool IsRunning;
        }
        #endregion
    }
}
