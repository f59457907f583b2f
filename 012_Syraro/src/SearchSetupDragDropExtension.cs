/*
 * Prepares drops onto the search setup panel so that only streams a search can use remain.
 * IsDropSupported blocks streams that cannot be searched. It also turns systems or render groups
 * into scrubbed render groups and accepts them only if they still contain a stream. NotifyDrop
 * does the same conversion and passes the group on through data. CanSearch is also used by
 * SearchPlaybackDragDropExtension; it requires a searchable source, plus a searchable data source
 * for data streams and, when a recorder's DVR system is found, the RecordedVideoViewer right.
 */
using System;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;

namespace Syraro
{
    class SearchSetupDragDropExtension : IDragDropExtension
    {
        #region IDragDropExtension Members

        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref System.Windows.DragDropEffects effect, System.Windows.DragDropKeyStates keyStates, out bool handled)
        {
            // If the data is a stream, it is already a renderable stream.  We should not accept this
            // type of drop.
            if (data is IStream)
            {
                // A searchable stream is not accepted here either: it falls through to return
                // false with handled false.
                if (!CanSearch(data as IStream))
                {
                    effect = System.Windows.DragDropEffects.None;
                    handled = true;
                    return true;
                }
            }
            else
            {
                var rg = data as RenderGroup;
                if (rg == null)
                {
                    // Data that is not a group is converted to a render group; if that gives null,
                    // the drop is not supported.
                    rg = RenderGroupHelper.GenerateRenderGroup(data);
                }

                if (rg != null)
                {
                    ScrubRenderGroup(rg);
                    bool hasStream = false;
                    foreach (var ngi in rg.Items.Values)
                    {
                        if (ngi.Streams.Count > 0)
                        {
                            hasStream = true;
                            break; ;
                        }
                    }

                    if (hasStream)
                    {
                        // The scrubbed group is passed back through data and accepted with Copy,
                        // while handled stays false.
                        data = rg;
                        effect = System.Windows.DragDropEffects.Copy;
                        handled = false;
                        return true;
                    }
                }
            }
            handled = false;
            return false;
        }

        public void NotifyDrop(ObraNia.Sources.UI.IRenderPanel panel, ObraNia.Sources.UI.RenderPanelItem item, ref object data, ref System.Windows.DragDropEffects effect, System.Windows.DragDropKeyStates keyStates, out bool handled)
        {
            var rg = data as RenderGroup;
            
            if (rg == null)
            {
                // Only IntegralSystem and IDVRSystem data are converted; any other non-group data
                // leaves rg null, which the scrub ignores and which is then written to data.
                if (data is IntegralSystem || data is IDVRSystem)
                {
                    rg = RenderGroupHelper.GenerateRenderGroup(data);
                }
            }

            this.ScrubRenderGroup(rg);
            data = rg;
            
            effect = System.Windows.DragDropEffects.Copy;
            handled = false;
        }

        public void NotifyDropElsewhere(ObraNia.Sources.UI.IRenderPanel panel, ObraNia.Sources.UI.RenderPanelItem item, object data)
        {

        }

        #endregion

        private void ScrubRenderGroup(RenderGroup group)
        {
            if (group != null)
            {
                foreach (var ngi in group.Items.Values)
                {
                    for (int i = 0; i < ngi.Items.Count; i++)
                    {
                        // Stepping i back after RemoveAt keeps the item that shifted into slot i
                        // from being skipped.
                        if (!CanSearch(ngi.Items[i].Stream))
                        {
                            ngi.Items.RemoveAt(i);
                            --i;
                        }
                    }
                }
            }
        }

        public static bool CanSearch(IStream stream)
        {
            if (stream == null)
                return false;

            if (!(stream.Source is ISearchableSource))
                return false;

            // Check for a metadata or printer stream type:
            if (stream.Type == StreamType.Data)
            {
                if (!(stream.Source is ISearchableDataSource))
                    return false;
            }

            // Make sure this user has rights to perform a search:
            //Get the system of this stream
           
            IDVRSystem system = null;
            
            // Search streams take the recorder from their parent stream's source; all other
            // streams use their own source.
            if (stream is ISearch && stream.Parent != null)
            {
                if (stream.Parent.Source != null && stream.Parent.Source is IRecorder)
                    system = (stream.Parent.Source as IRecorder).DVRSystem;
            }
            else
            {
                if (stream.Source != null && stream.Source is IRecorder)
                    system = (stream.Source as IRecorder).DVRSystem;
            }

            // When no DVR system is found, the rights check is skipped and the stream counts as
            // searchable.
            if (system != null)
            {
                if (!system.UserRights.HasRight(system, ObraNia.Sources.UserRightList.RecordedVideoViewer))
                    return false;
            }

            return true;
        }
    }
}
