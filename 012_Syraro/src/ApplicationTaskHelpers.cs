/******************************************************************************
ApplicationTaskHelpers.cs
11/07/2013 - Initial release of application helper methods for tasks.
******************************************************************************/

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ObraNia.UI.Windows;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.Sources.Context;
using ObraNia.Context;
using System.Windows;
using System.Windows.Input;
using Integral.Common.Persistence;
using System.Net;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace Syraro
{
    /// <summary>
    /// This class provides some helper methods related to processing tasks, such as fetching
    /// context nodes by their key name and queries for Recorders or Server objects.
    /// </summary>
    public static class ApplicationTaskHelpers
    {
        public const string APP_PW = "<app-password>";

        #region Task Properties and Methods

        /// <summary>
        /// The task selected command that can be used across all tasks
        /// </summary>
        public static readonly RoutedCommand TaskExecuteCommand = new RoutedCommand("ExecuteTask", typeof(IApplicationTask));

        /// <summary>
        /// Returns every IRenderPanel found under the output context's content tabs, via
        /// GetOutputItems, whose RenderGroup reports something in it. The order is the depth-first
        /// order of the context tree. Duplicates are already removed by the recursive GetItems. A
        /// panel with an empty group is left out, so an empty output gives an empty array, not
        /// null.
        /// </summary>
        public static IRenderPanel[] GetNonEmptyRenderPanels(IntegralApplication application, IContextManager specificContext)
        {
            var items = GetOutputItems<IRenderPanel>(application, specificContext);
            var nonEmptyPanels = new List<IRenderPanel>();
            foreach (var item in items)
            {
                if (item.RenderGroup.IsEmpty == false)
                    nonEmptyPanels.Add(item);
            }

            return nonEmptyPanels.ToArray();
        }

        /// <summary>
        /// Works like GetNonEmptyRenderPanels but starts from the output context's current
        /// selection. Each selected node yields at most one panel: the nearest IRenderPanel on its
        /// ancestor path that sits inside an "ObraNia.OutputContent" node. Panels whose render
        /// group is empty are then dropped. When specificContext is given, it must itself be the
        /// output context, or nothing is found.
        /// </summary>
        public static IRenderPanel[] GetNonEmptySelectedRenderPanels(IntegralApplication application, IContextManager specificContext = null)
        {
            var items = new List<IRenderPanel>();
            var selectedPanels = GetOutputSelectedItems<IRenderPanel>(application, specificContext);
            foreach (var item in selectedPanels)
            {
                if (item.RenderGroup.IsEmpty == false)
                    items.Add(item);
            }

            return items.ToArray();
        }

        public static RenderPanelItem[] GetSelectedRenderPanelItems(IntegralApplication application, IContextManager specificContext)
        {
            // Passes false so that every selected item is returned without filtering on rendered
            // video.
            return GetSelectedRenderPanelItems(application, specificContext, false);
        }

        /// <summary>
        /// Collects the selected RenderPanelItem objects from the output context, in selection
        /// order. When includeRenderedVideoOnly is true, an item is kept only if its own
        /// StreamRenderInfos has a video overlay registered for that item's RenderDestination, that
        /// is, the lookup returns non-null. Otherwise every selected item is copied as found.
        /// </summary>
        public static RenderPanelItem[] GetSelectedRenderPanelItems(IntegralApplication application, IContextManager specificContext, bool includeRenderedVideoOnly)
        {
            var items = new List<RenderPanelItem>();
            var outputItems = GetOutputSelectedItems<RenderPanelItem>(application, specificContext);
            if (includeRenderedVideoOnly)
            {
                foreach (var item in outputItems)
                {
                    var info = item.StreamRenderInfos.FindVideoOverlayByRenderDestination(item.RenderDestination);
                    if (info != null)
                        items.Add(item);
                }
            }
            else
            {
                items.AddRange(outputItems);
            }
            return items.ToArray();
        }

        /// <summary>
        /// Finds the search driving the current selection in two passes, and the first live ISearch
        /// wins. The first pass goes through the streams of every item in the render groups of the
        /// selected, non-empty output panels. The second pass goes through the seekable sources of
        /// selected RenderPanel objects. A search that IsSearchDisposed reports as disposed is
        /// skipped. Null is returned when neither pass finds one.
        /// </summary>
        public static ISearch GetSelectedSearch(IntegralApplication application, IContextManager specificContext)
        {
            // Active Render Group Search
            foreach (var field in GetNonEmptySelectedRenderPanels(application, specificContext))
            {
                if (field.RenderGroup != null)
                {
                    foreach (var item in field.RenderGroup.Items.Values)
                    {
                        foreach (var stream in item.Streams)
                        {
                            if ((stream.Source is ISearch) && (!IsSearchDisposed(stream.Source as ISearch)))
                                return (stream.Source as ISearch);
                        }
                    }
                }
            }

            // This fallback uses GetSelectedItems over all context managers, not only the output
            // context. A RenderPanel selected elsewhere still counts, and its render group may be
            // empty.
            foreach (var item in GetSelectedItems<RenderPanel>(application, specificContext))
            {
                if (item.SeekableSources.Count > 0)
                {
                    foreach (ISeekableSource source in item.SeekableSources)
                        if ((source is ISearch) && (!IsSearchDisposed(source as ISearch)))
                            return (source as ISearch);
                }
            }

            return null;
        }

        /// <summary>
        /// Like GetSelectedSearch but ignores the selection, so it answers which search any output
        /// panel is currently using. Within each non-empty panel, a RenderPanel's seekable sources
        /// are checked before its render-group streams. A seekable search therefore wins over a
        /// stream search on the same panel, and panels are visited in tree order. Null means no
        /// live search exists anywhere in the output.
        /// </summary>
        public static ISearch GetCurrentSearch(IntegralApplication application, IContextManager specificContext = null)
        {
            // Active Render Group Search
            foreach (var field in GetNonEmptyRenderPanels(application, specificContext))
            {
                // Only concrete RenderPanel instances expose SeekableSources. Other IRenderPanel
                // implementations go straight to the stream check below.
                if (field is RenderPanel)
                {
                    var panel = field as RenderPanel;
                    if (panel.SeekableSources.Count > 0)
                    {
                        foreach (ISeekableSource source in panel.SeekableSources)
                            if ((source is ISearch) && (!IsSearchDisposed(source as ISearch)))
                                return (source as ISearch);
                    }
                }
                if (field.RenderGroup != null)
                {
                    foreach (var item in field.RenderGroup.Items.Values)
                    {
                        foreach (var stream in item.Streams)
                        {
                            if ((stream.Source is ISearch) && (!IsSearchDisposed(stream.Source as ISearch)))
                                return (stream.Source as ISearch);
                        }
                    }
                }
            }

            // This second pass walks every output RenderPanel, including the ones with an empty
            // render group that the loop above skipped. A search attached only as a seekable
            // source of an empty panel is still found here.
            foreach (var item in GetOutputItems<RenderPanel>(application, specificContext))
            {
                if (item.SeekableSources.Count > 0)
                {
                    foreach (ISeekableSource source in item.SeekableSources)
                        if ((source is ISearch) && (!IsSearchDisposed(source as ISearch)))
                            return (source as ISearch);
                }
            }

            return null;
        }

        /// <summary>
        /// Null counts as disposed, so every caller can test a candidate with a single condition.
        /// Only ObjectDisposedException is turned into true. Any other exception thrown while
        /// touching Streams is passed on to the caller.
        /// </summary>
        public static bool IsSearchDisposed(ISearch search)
        {
            if (search == null)
                return true;

            try
            {
                search.Streams.ToString(); // Provoke an execption if the DMM is shutting down and diposing objects.
                return false;
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        /// <summary>
        /// Finds the output manager of the output context. It first walks each selected node and
        /// then its ancestors, so the manager that owns the current selection is preferred. If no
        /// selected path contains one, the first top-level item whose context object is an
        /// IOutputManager is returned. Nested items are not searched in that fallback. Null means
        /// there is no output context or no manager in it.
        /// </summary>
        public static IOutputManager GetOutputManager(this IntegralApplication application, IContextManager specificContext = null)
        {
            var outputManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (outputManager != null)
            {
                foreach (var rootItem in outputManager.SelectedItems)
                {
                    for (var item = rootItem; item != null; item = item.Parent)
                    {
                        if (item.ContextObject is IOutputManager)
                        {
                            return (item.ContextObject as IOutputManager);
                        }
                    }
                }

                foreach (var item in outputManager.Items)
                {
                    if (item.ContextObject is IOutputManager)
                    {
                        return (item.ContextObject as IOutputManager);
                    }
                }
            }
            return null;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// With both arguments null this returns an empty array, so callers can always enumerate
        /// the result. A non-null specificContext takes priority even when application is also
        /// given. That limits every caller to the one context it runs in, such as a tool's own
        /// context.
        /// </summary>
        public static IEnumerable<IContextManager> GetContextManagers(IntegralApplication application, IContextManager specificContext)
        {
            if ((application == null) && (specificContext == null))
                return new IContextManager[0];

            // Return all managers 
            if (specificContext == null)
                return application.ContextManagers.Values;
            // Return only the context manager we are in (via a tool, for example)
            else
                return new IContextManager[] { specificContext };
        }

        /// <summary>
        /// Does a linear scan of the tours held by LocalCache and returns the first whose Name
        /// equals name exactly. String == compares ordinally and is case-sensitive. It returns null
        /// when there is no match.
        /// </summary>
        public static Tour FindTourByName(string name)
        {
            foreach (var tour in LocalCache.Instance.Tours)
            {
                if (tour.Name == name)
                {
                    return tour;
                }
            }
            return null;
        }

        /// <summary>
        /// Without specificContext this is a dictionary lookup by key on the application's
        /// managers, and TryGetValue leaves mgr null when the key is missing. With specificContext,
        /// the name must equal that context's Name, compared case-sensitively with string.Compare
        /// returning 0. So asking from inside one context for a different one, for example
        /// "CONTEXT_OUTPUT" from another tool, returns null even if the application has it.
        /// </summary>
        public static IContextManager GetContextManager(string name, IntegralApplication application, IContextManager specificContext = null)
        {
            if ((application == null) && (specificContext == null))
                return null;

            // Return all managers 
            if (specificContext == null)
            {
                IContextManager mgr = null;
                application.ContextManagers.TryGetValue(name, out mgr);
                return mgr;
            }
            // Return only the context manager we are in (via a tool, for example)
            else
                if (string.Compare(name, specificContext.Name) == 0)
                    return specificContext;
                else
                    return null;
        }

        /// <summary>
        /// This will find the parent <see cref="OutputContentControl"/> of an element
        /// </summary>
        /// <param name="o">The <see cref="DependencyObject"/> on which to look up the tree</param>
        /// <returns></returns>
        public static OutputContentControl GetHostControl(DependencyObject o)
        {
            // The walk starts with o itself, so an OutputContentControl passed in is returned
            // unchanged. It follows the logical tree, not the visual tree, and ends with null at
            // the root.
            for ( ; o != null; o = System.Windows.LogicalTreeHelper.GetParent(o))
            {
                if (o is OutputContentControl)
                {
                    return o as OutputContentControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Get a camera by DVR system and name
        /// </summary>
        public static ICamera GetCameraFromName(IDVRSystem dvr, string camName)
        {
            // Searches recorder by recorder and then camera by camera, and returns the first
            // camera whose Name matches camName exactly and case-sensitively. If names repeat
            // across recorders, the earlier recorder wins. It returns null when no camera matches.
            foreach (var recorder in dvr.Recorders)
            {
                foreach (var camera in recorder.Cameras)
                {
                    if (camera.Name == camName)
                        return camera;
                }
            }

            return null;
        }

        public static T[] GetItems<T>(IntegralApplication application, IContextManager specificContext = null)
        {
            // Gathers every T from all context managers, or only from specificContext when one is
            // given.
            return GetItems<T>(GetContextManagers(application, specificContext));
        }

        public static T[] GetItems<T>(string desiredContextName, IntegralApplication application, IContextManager specificContext)
        {
            // Gathers T only from the named manager. An unknown name, or a specificContext with
            // another name, gives an empty array.
            return GetItems<T>(GetContextManager(desiredContextName, application, specificContext));
        }

        /// <summary>
        /// One list is shared across all managers, so an object reachable from two managers appears
        /// once. A null sequence gives an empty array.
        /// </summary>
        public static T[] GetItems<T>(IEnumerable<IContextManager> contextManagers)
        {
            var items = new List<T>();
            if (contextManagers != null)
            {
                foreach (var c in contextManagers)
                    GetItems<T>(c.Items, items);
            }

            return items.ToArray();
        }

        /// <summary>
        /// A null manager gives an empty array rather than null.
        /// </summary>
        public static T[] GetItems<T>(IContextManager contextManager)
        {
            var items = new List<T>();
            if (contextManager != null)
            {
                GetItems<T>(contextManager.Items, items);
            }
            return items.ToArray();
        }

        /// <summary>
        /// Finds the first top-level output node whose object is an IOutputManager and treats its
        /// children as tabs. Under each tab, only the first child keyed "ObraNia.OutputContent" is
        /// searched, recursively, for T. Tabs without that child contribute nothing, so dashboard
        /// content and anything else under other keys is excluded. Later IOutputManager roots are
        /// never visited.
        /// </summary>
        public static T[] GetOutputItems<T>(IntegralApplication application, IContextManager specificContext = null)
        {
            var items = new List<T>();
            var output = GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (output != null)
            {
                IContextNode tabbedOutputRoot = null;
                foreach (IContextNode root in output.Items)
                {
                    if (root.ContextObject is IOutputManager)
                    {
                        tabbedOutputRoot = root;
                        break;
                    }
                }

                if (tabbedOutputRoot != null)
                {
                    // This is a workaround for when the Dashboard system is pushed in as an output view
                    foreach (IContextNode tab in tabbedOutputRoot.Items)
                    {
                        IContextNode tabRoot = null;
                        foreach (IContextNode t in tab.Items)
                        {
                            // Find the first child node that is the content tab
                            if (String.Equals(t.Key, "ObraNia.OutputContent"))
                            {
                                tabRoot = t;
                                break;
                            }
                        }
                        if (tabRoot != null)
                        {
                            // Grab all the items out of this tab
                            GetItems<T>(tabRoot.Items, items);
                        }
                    }
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Mirrors GetOutputItems but collects only from each tab's first child keyed
        /// "ObraNia.DashboardContent". Normal output content is therefore excluded from the result.
        /// </summary>
        public static T[] GetDashboardItems<T>(IntegralApplication application, IContextManager specificContext)
        {
            var items = new List<T>();
            var output = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (output != null)
            {
                IContextNode outputRoot = null;
                foreach (IContextNode root in output.Items)
                {
                    if (root.ContextObject is IOutputManager)
                    {
                        outputRoot = root;
                        break;
                    }
                }

                if (outputRoot != null)
                {
                    // This is a workaround for when the Dashboard system is pushed in as an output view
                    foreach (IContextNode tab in outputRoot.Items)
                    {
                        IContextNode tabRoot = null;
                        foreach (IContextNode t in tab.Items)
                        {
                            // Find the first child node that is the content tab
                            if (String.Equals(t.Key, "ObraNia.DashboardContent"))
                            {
                                tabRoot = t;
                                break;
                            }
                        }
                        if (tabRoot != null)
                        {
                            // Grab all the items out of this tab
                            GetItems<T>(tabRoot.Items, items);
                        }
                    }
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Recursive, depth-first pre-order walk: a node's object is added before its descendants.
        /// Matching nodes are still descended into, so a T nested inside another T is collected
        /// too. Contains uses default equality, which keeps each object once even when several
        /// nodes point to it. The loop runs over the collection returned by CreateThreadSafeCopy
        /// rather than over nodes directly.
        /// </summary>
        private static void GetItems<T>(ContextNodeCollection nodes, List<T> items)
        {
            var nodeCollection = IntegralApplication.CreateThreadSafeCopy<IContextNode>(nodes);

            foreach (var node in nodeCollection)
            {
                T temp;
                if (node.ContextObject is T)
                {
                    temp = (T)node.ContextObject;
                    if (items.Contains(temp) == false)
                    {
                        items.Add(temp);
                    }
                }
                GetItems<T>(node.Items, items);
            }
        }

        /// <summary>
        /// Application.StartupPath from Windows Forms is the directory of the executable that
        /// started the process. This holds even though the UI itself is WPF.
        /// </summary>
        public static string SyraroApplicationFolder
        {
            get
            {
                return System.Windows.Forms.Application.StartupPath;
            }
        }

        #endregion

        #region Selected Items

        public static IEnumerable<T> GetSelectedItems<T>(IntegralApplication application, IContextManager specificContext)
        {
            // Return all managers 
            return GetSelectedItems<T>(GetContextManagers(application, specificContext));
        }

        public static IEnumerable<T> GetSelectedItems<T>(string desiredContextName, IntegralApplication application, IContextManager specificContext = null)
        {
            // An unknown name, or a mismatching specificContext, yields an empty sequence.
            return GetSelectedItems<T>(GetContextManager(desiredContextName, application, specificContext));
        }

        /// <summary>
        /// Builds a lazy Concat chain, one link per manager. Duplicates are removed within each
        /// manager only. The same object selected in two managers is therefore returned twice.
        /// </summary>
        public static IEnumerable<T> GetSelectedItems<T>(IEnumerable<IContextManager> contextManagers)
        {
            IEnumerable<T> items = new List<T>();
            if (contextManagers != null)
            {
                foreach (var c in contextManagers)
                    items = items.Concat(GetSelectedItems<T>(c));
            }

            return items;
        }

        /// <summary>
        /// This is an iterator, so the null check and the walk run only when the caller enumerates
        /// the result, and they run again on each enumeration. From each selected node it climbs
        /// through parents to the nearest T. It breaks there even when that object was already
        /// returned. Each selection therefore contributes at most one object, never a more distant
        /// ancestor.
        /// </summary>
        public static IEnumerable<T> GetSelectedItems<T>(IContextManager contextManager)
        {
            if (contextManager != null)
            {
                var items = new List<T>();

                foreach (var rootItem in contextManager.SelectedItems)
                {
                    for (var item = rootItem; item != null; item = item.Parent)
                    {
                        if (item.ContextObject is T)
                        {
                            var itemObject = (T)item.ContextObject;
                            if (items.Contains(itemObject) == false)
                            {
                                items.Add(itemObject);
                                yield return itemObject;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each selected node it climbs through ancestors. It records the nearest T and whether
        /// any node on the path, including the start, has key "ObraNia.OutputContent". The climb
        /// stops once both are found. For example, with selection, then panel (T), then content
        /// node, then tab, the panel is yielded at the content node. T may sit above the key node,
        /// because the climb continues. Selections without that key, such as dashboard ones, yield
        /// nothing.
        /// </summary>
        public static IEnumerable<T> GetOutputSelectedItems<T>(this IntegralApplication application, IContextManager specificContext = null)
        {
            var items = new List<T>();
            var output = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (output != null)
            {
                foreach (var rootItem in output.SelectedItems)
                {
                    bool foundKeyNode = false, foundContextObject = false;
                    T firstContextObject = default(T);
                    for (var node = rootItem; node != null; node = node.Parent)
                    {
                        if (!foundKeyNode && String.Equals(node.Key, "ObraNia.OutputContent"))
                        {
                            foundKeyNode = true;
                        }
                        if (!foundContextObject && node.ContextObject is T)
                        {
                            firstContextObject = (T)node.ContextObject;
                            foundContextObject = true;
                        }

                        if (foundKeyNode && foundContextObject)
                            break;
                    }

                    if (foundKeyNode && foundContextObject && items.Contains(firstContextObject) == false)
                    {
                        items.Add(firstContextObject);
                        yield return firstContextObject;
                    }
                }
            }
        }

        /// <summary>
        /// Differs from GetOutputSelectedItems: the climb stops at the "ObraNia.DashboardContent"
        /// node itself, and only a T found strictly below it counts. Because of the else-if and the
        /// break, the key node's own object is never taken. The result is built eagerly into an
        /// array.
        /// </summary>
        public static T[] GetDashboardSelectedItems<T>(IntegralApplication application, IContextManager specificContext)
        {
            var items = new List<T>();
            var output = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (output != null)
            {
                foreach (var rootItem in output.SelectedItems)
                {
                    bool foundKeyNode = false, foundContextObject = false;
                    T firstContextObject = default(T);
                    for (var node = rootItem; node != null; node = node.Parent)
                    {
                        if (String.Equals(node.Key, "ObraNia.DashboardContent"))
                        {
                            foundKeyNode = true;
                            break;
                        }
                        else if (!foundContextObject && node.ContextObject is T)
                        {
                            firstContextObject = (T)node.ContextObject;
                            foundContextObject = true;
                        }
                    }

                    if (foundKeyNode && foundContextObject && items.Contains(firstContextObject) == false)
                    {
                        items.Add(firstContextObject);
                    }
                }
            }

            return items.ToArray();
        }
        #endregion

        #region Time Format

        /// <summary>
        /// This gets the string representation of the current time format selected
        /// </summary>
        internal static string CurrentTimeFormat
        {
            // Reads the selected format each time the property is read. The local variant fills
            // the resource string with the current zone's daylight or standard name, depending on
            // whether DateTime.Now falls in daylight saving time, so the text changes across a
            // daylight-saving transition. WindowsTime and any unlisted value share that local
            // branch.
            get
            {
                string currentFormat = string.Empty;
                switch (ApplicationTimeFormat.SelectedTimeFormat)
                {
                    case ObraNia.Sources.UI.ClientTimeFormat.GmtTime:
                        currentFormat = Properties.Resources.TimeFormatSetup_FormatGMT;
                        break;

                    case ObraNia.Sources.UI.ClientTimeFormat.LocalServerTime:
                        currentFormat = Properties.Resources.TimeFormatSetup_FormatServerLocal;
                        break;

                    case ObraNia.Sources.UI.ClientTimeFormat.WindowsTime:
                    default:
                        currentFormat = String.Format(Properties.Resources.TimeFormatSetup_FormatLocal,
                            TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now) ? TimeZone.CurrentTimeZone.DaylightName : TimeZone.CurrentTimeZone.StandardName);
                        break;
                }

                return currentFormat;
            }
        }

        #endregion

        #region Confirm Delete Dialogs

        public static Window GetWindowOrDefault()
        {
            // Resolves to the application's main page, or null when there is no application or
            // main page.
            return GetWindowOrDefault(null, null);
        }

        /// <summary>
        /// Null gives false. The pattern needs 8-4-4-4-12 hexadecimal digits of either case, joined
        /// by hyphens, with nothing else around them. Each brace is optional on its own, so a
        /// leading brace without a trailing one also matches. Surrounding whitespace or the
        /// 32-digit form without hyphens does not match.
        /// </summary>
        public static bool IsGuid(string expression)
        {
            bool isGuid = false;

            if (expression != null)
            {
                Regex guidRegEx = new Regex(@"^(\{{0,1}([0-9a-fA-F]){8}-([0-9a-fA-F]){4}-([0-9a-fA-F]){4}-([0-9a-fA-F]){4}-([0-9a-fA-F]){12}\}{0,1})$");
                isGuid = guidRegEx.IsMatch(expression);
            }

            return isGuid;
        }
        public static Window GetWindowOrDefault(DependencyObject obj)
        {
            // Uses the window that contains obj, or the main page, or null.
            return GetWindowOrDefault(obj, null);
        }

        /// <summary>
        /// The order of preference is the window containing obj, then the main page, then
        /// fallbackValue. A missing App.IntegralApplication is tolerated and simply removes the
        /// middle choice.
        /// </summary>
        public static Window GetWindowOrDefault(DependencyObject obj, Window fallbackValue)
        {
            var app = App.IntegralApplication;
            var main = app != null ? app.MainPage : null;
            if (obj != null)
                return Window.GetWindow(obj) ?? main ?? fallbackValue;
            return main ?? fallbackValue;
        }

        /// <summary>
        /// This method will confirm with the user that overwrite is desired.
        /// </summary>
        /// <remarks>
        /// <para>This method will bring up a dialog asking the user to confirm the overwrite operation.
        /// The default action is "No".</para>
        /// </remarks>
        /// <param name="application">The application whose main page owns the dialog</param>
        /// <param name="whatToOverwrite">The name of what is to be overwritten</param>
        /// <param name="description">Further information shown in the dialog</param>
        /// <returns>True if the user chooses to overwrite, false otherwise</returns>
        public static bool ConfirmOverwrite(IntegralApplication application, string whatToOverwrite, string description)
        {
            // Shows a Yes/No dialog with No as the default. The title reuses the
            // ConfirmDelete_Title resource shared with ConfirmDelete. It is owned by and centered
            // over the main page when there is one, and otherwise centered on the screen. Any
            // result whose name is not Yes's, including the dialog being closed, returns false.
            var dialog = new TaskDialog();
            dialog.MainInstruction = String.Format(Properties.Resources.TaskHelper_ConfirmOverwrite, whatToOverwrite);
            dialog.Information = description;
            dialog.Commands.Add(DialogCommands.Yes);
            dialog.Commands.Add(DialogCommands.No);
            dialog.DefaultCommand = DialogCommands.No.Name;
            dialog.ShowInTaskbar = false;
            dialog.Width = 400;
            dialog.Title = Properties.Resources.ConfirmDelete_Title;
            dialog.Icon = App.CreateImageSource("Exclamation_Image.png");
            string result = null;
            if ((application != null) && (application.MainPage != null))
            {
                result = dialog.ShowDialog(application.MainPage, WindowStartupLocation.CenterOwner);
            }
            else
            {
                result = dialog.ShowDialog(WindowStartupLocation.CenterScreen);
            }

            if (result == DialogCommands.Yes.Name)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method will confirm with the user that deletion is desired.
        /// </summary>
        /// <remarks>
        /// <para>This method will bring up a dialog asking the user to confirm the delete operation.
        /// The default action is "No".</para>
        /// </remarks>
        /// <param name="application">The application whose main page owns the dialog</param>
        /// <param name="whatToDelete">The name of what is to be deleted</param>
        /// <param name="description">Further information shown in the dialog</param>
        /// <returns>True if the user chooses to delete, false otherwise</returns>
        public static bool ConfirmDelete(this IntegralApplication application, string whatToDelete, string description = null)
        {
            // Extension form with the same dialog layout, default and result handling as
            // ConfirmOverwrite. The main instruction comes from ConfirmDelete_MainInstruction.
            // description is optional and may be left null.
            var dialog = new TaskDialog();
            dialog.MainInstruction = String.Format(Properties.Resources.ConfirmDelete_MainInstruction, whatToDelete);
            dialog.Information = description;
            dialog.Commands.Add(DialogCommands.Yes);
            dialog.Commands.Add(DialogCommands.No);
            dialog.DefaultCommand = DialogCommands.No.Name;
            dialog.ShowInTaskbar = false;
            dialog.Width = 400;
            dialog.Title = Properties.Resources.ConfirmDelete_Title;
            dialog.Icon = App.CreateImageSource("Exclamation_Image.png");
            string result = null;
            if ((application != null) && (application.MainPage != null))
            {
                result = dialog.ShowDialog(application.MainPage, WindowStartupLocation.CenterOwner);
            }
            else
            {
                result = dialog.ShowDialog(WindowStartupLocation.CenterScreen);
            }

            if (result == DialogCommands.Yes.Name)
            {
                return true;
            }
            return false;
        }

        public static void ShowErrorMessage(string title, string message)
        {
            // The owner falls back to the application's main page, and with neither the dialog is
            // centered on the screen.
            ShowErrorMessage(GetWindowOrDefault(), title, message);
        }

        /// <summary>
        /// The owner is the window containing obj, then the main page, then none.
        /// </summary>
        public static void ShowErrorMessage(DependencyObject obj, string title, string message)
        {
            ShowErrorMessage(GetWindowOrDefault(obj), title, message);
        }

        /// <summary>
        /// Shows a single-button OK dialog and ignores its result, so the call only blocks until it
        /// is dismissed. A null window centers it on the screen instead of over an owner.
        /// </summary>
        public static void ShowErrorMessage(Window window, string title, string message)
        {
            var dialog = new TaskDialog();
            dialog.Commands.Add(DialogCommands.Ok);
            dialog.DefaultCommand = DialogCommands.Ok.Name;
            dialog.ShowInTaskbar = false;
            dialog.Width = 600;
            dialog.Title = title;
            dialog.MainInstruction = message;
            dialog.Icon = App.CreateImageSource("Exclamation_Image.png");

            if (window != null)
            {
                dialog.ShowDialog(window, WindowStartupLocation.CenterOwner);
            }
            else
            {
                dialog.ShowDialog(WindowStartupLocation.CenterScreen);
            }
        }

        #endregion

        #region Validation Utilities

        /// <summary>
        /// This method will validate a string containing either an IP address or the name of a computer on the network
        /// </summary>
        /// <param name="hostname">String containing the IP address or computer name</param>
        /// <param name="bResolve">A flag indicating whether to send an ICMP packet to ensure the host is found</param>
        /// <returns></returns>
        public static Boolean ValidateIPAddress(string hostname, Boolean bResolve)
        {
            // Runs up to three checks. If the string parses as an IP address it passes; note that
            // IPAddress.TryParse also accepts short forms, so "12" parses as 0.0.0.12. Otherwise
            // it passes only if it contains at least one ASCII letter, so "1.2.3.4.5" fails while
            // "a b" passes. Only when bResolve is set and it has passed does a ping decide the
            // result.
            Boolean ret = true;

            /* First try: make sure we can convert it to an IP address - 
             * that's a strong indicator it's not a domain name 
             */
            try
            {
                // The initial value is only a placeholder for the out parameter and is overwritten
                // by TryParse.
                IPAddress ipAddress = new IPAddress(0);
                ret = IPAddress.TryParse(hostname, out ipAddress);
            }
            catch
            {
                //In case the conversion fails for any reason at all
                ret = false;
            }

            // Second try: look for all 'letters' in the string.  
            // If this isn't the first time we check, we've already verified the IP domain double-check 
            if (!ret)
            {
                // Matches any single ASCII letter anywhere in the string. Digits, dots and other
                // characters in between are not checked.
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(hostname, "[a-z]|[A-Z]");
                ret = m.Success;
            }

            // Third try: go resolve it
            if (bResolve && ret)
            {
                // Sets up a 32-byte ASCII payload, a 1000 ms timeout, and options with a TTL of
                // 128 and the don't-fragment flag set.
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                var buffer = System.Text.Encoding.ASCII.GetBytes(data);
                int timeout = 1000;
                PingOptions options = new PingOptions(128, true);
                Ping pingSender = new Ping();
                IPStatus pingstatus = IPStatus.Unknown;
                try
                {
                    // The result is true only for IPStatus.Success. Any exception leaves
                    // pingstatus at Unknown, so a host that cannot be resolved or reached gives
                    // false instead of throwing.
                    PingReply reply = pingSender.Send(hostname, timeout, buffer, options);
                    if (reply.Status == IPStatus.Success)
                    {
                        // Details of the reply are written to the console only; they do not affect
                        // the returned value.
                        Console.WriteLine("Address: {0}", reply.Address.ToString());
                        Console.WriteLine("RoundTrip time: {0}", reply.RoundtripTime);
                        Console.WriteLine("Time to live: {0}", reply.Options.Ttl);
                        Console.WriteLine("Don't fragment: {0}", reply.Options.DontFragment);
                        Console.WriteLine("Buffer size: {0}", reply.Buffer.Length);
                    }
                    pingstatus = reply.Status;
                }
                catch
                {
                    //In case the conversion fails for any reason at all
                }

                ret = (pingstatus == IPStatus.Success);
            }

            return ret;
        }

        #endregion
    }
}
