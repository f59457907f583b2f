using System;
using System.Collections.Generic;
using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;

namespace Syraro
{
    /// <summary>
    /// The static helper class used to derive a number of interesting things from 
    /// <see cref="RenderGroup"/> objects. 
    /// </summary>
    public static class RenderGroupHelper
    {
        /// <summary>
        /// Given a stream, return its associated audio channel.
        /// </summary>
        /// <param name="stream">The stream to look for.</param>
        /// <returns>The audio channel that is associated with the stream, 
        /// or null if there is none.</returns>
        /// <remarks>
        /// Given a stream, determine if we will automatically want to playback an associated
        /// audio stream inline with it. Note: you should not import this very method anywhere,
        /// instead, call the appropriate methods of this class such as 
        /// <see cref="AddToRenderGroup"/> or <see cref="GenerateRenderGroup"/> for
        /// correct handling.
        /// </remarks>
        public static IAudioChannel GetAssociatedAudio(IStream stream)
        {
            // A null stream yields null rather than throwing, so callers can pass any cell's
            // stream straight in.
            if (stream == null)
                return null;

            // Get camera and system pointers
            ICamera cam = stream as ICamera;
            // Audio is paired only when the stream is a camera and its source is a network
            // endpoint; any other stream or source type gets no audio.
            INetworkEndpoint ep = stream.Source as INetworkEndpoint;

            // First ensure we've got both
            if (cam != null && ep != null)
            {
                // See if we've got an audio channel
                IAudioChannel chn = cam.AssociatedAudioChannel;
                if (chn != null)
                {
                    // Ensure we have rights
                    IDVRSystem sys = SystemFactory.FindSystem<IDVRSystem>(ep.IPAddress, ep.Port, ep.Username);
                    // When no system matches the endpoint's address, port and user, the channel is
                    // still returned; the View right is checked only when a system is found.
                    if (sys == null || sys.UserRights.HasRight(sys, UserRightList.LiveVideo))
                    {
                        return chn;
                    }
                }
            }

            // nothing available to return
            return null;
        }

        /// <summary>
        /// Fills the empty cells of a copy of the group with the given streams in order, each
        /// paired with its audio where available. The input group is left unchanged, and a null
        /// stream sequence returns an unchanged copy.
        /// </summary>
        public static RenderGroup AddToRenderGroup(RenderGroup group, IEnumerable<IStream> streams)
        {
            // clone and return
            RenderGroup ret = new RenderGroup(group);
            // The copy is made before this check, so even a null sequence never hands back the
            // caller's own instance.
            if (streams == null)
                return ret;

            // fill all empty spots
            using (var it = streams.GetEnumerator())
                if (it.MoveNext())
                {
                    // create a new sequential RGI for each stream, stopping when we've got no more streams
                    int numItems = LayoutHelper.GetLayoutFormatPercentages(ret.Layout).Length;
                    // Cells are walked by layout position, not by existing keys, so missing keys
                    // count as empty. Streams left over once the last cell is passed are dropped;
                    // for example, five streams on a 2x2 with one occupied cell place three.
                    for (int i = 0; i < numItems; i++)
                    {
                        // extract the item - don't trim empty space!
                        RenderGroupItem RenderGroupItem = ret.Items.ContainsKey(i) ? ret.Items[i] : null;

                        // Only add if we are empty
                        if (RenderGroupItem == null || RenderGroupItem.IsEmpty)
                        {
                            // get associated audio channel if any
                            IAudioChannel audioChn = GetAssociatedAudio(it.Current);
                            // The stream and its audio share one cell as a single collection, so
                            // they are shown and played together.
                            if (audioChn != null)
                                RenderGroupItem = new RenderGroupItem(new StreamCollection(new IStream[] { it.Current, audioChn }));
                            else 
                                RenderGroupItem = new RenderGroupItem(it.Current);

                            // Insert it at index
                            ret.Items[i] = RenderGroupItem;

                            // advance our stream iterator - quit if there are no more streams
                            if (!it.MoveNext())
                                break;
                        }
                    }
                }

            // done - catch all return
            return ret;
        }

        /// <summary>
        /// Static helper method to replace streams at a given index in the render group with the 
        /// supplied enumerator of streams.
        /// </summary>
        /// <param name="group">The group render group to update.</param>
        /// <param name="streams">The streams that should be added.</param>
        /// <param name="index">The index in the render group to begin filling.</param>
        /// <returns>A new render group with the streams replacing the existing streams.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the index parameter is not smaller than the number of items in the 
        /// render group's layout.
        /// </exception>
        public static RenderGroup ReplaceInRenderGroup(RenderGroup group, IEnumerable<IStream> streams, int index)
        {
            // enumerator wrapper
            return ReplaceInRenderGroup(group, new StreamCollection[] { new StreamCollection(streams) }, index);
        }

        /// <summary>
        /// Static helper method to update a given render group with a 0 to N StreamCollection arrays,
        /// starting at index in the render group. Collections beyond the last space of the
        /// LayoutFormat at hand are ignored.
        /// </summary>
        /// <param name="group">The group render group to update.</param>
        /// <param name="streams">The StreamCollection enumerable to apply.</param>
        /// <param name="index">The location to start applying to.</param>
        /// <returns>A new render group with the streams replacing the existing streams.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the index parameter is not smaller than the number of items in the 
        /// render group's layout.
        /// </exception>
        public static RenderGroup ReplaceInRenderGroup(RenderGroup group, IEnumerable<StreamCollection> streams, int index)
        {
            // clone - get the enumerator
            RenderGroup ret = new RenderGroup(group);

            // sanity check index
            int numItems = LayoutHelper.GetLayoutFormatPercentages(ret.Layout).Length;
            // Only the upper bound is checked; the index is used as a dictionary key from here on.
            if (index >= numItems)
                throw new ArgumentOutOfRangeException("index");
                
            // enumerate our sequence
            foreach (StreamCollection coll in streams)
            {
                // replace at index
                ret.Items.Remove(index);
                // Existing items are overwritten in consecutive cells, whether or not they were
                // empty.
                ret.Items[index] = new RenderGroupItem(coll);
                // With index 2 on a 2x2 layout, only two collections are applied, to cells 2 and
                // 3.
                index += 1;

                // stop when we run out of spaces - ignore extra streams
                if (index >= numItems)
                    break;
            }

            // done
            return ret;
        }


        /// <summary>
        /// Static helper method to generate a render group from an unknown input domain type,
        /// the method will do its best to understand the type, or will return a null if it cannot.
        /// </summary>
        /// <param name="unknown">The uknown type to give to the render group.</param>
        /// <returns>A render group uniquely generated from the input type.</returns>
        public static RenderGroup GenerateRenderGroup(object unknown)
        {
            // our list
            List<IStream> streams = new List<IStream>();
            // Only the connected-client branch sets a name; every other input type keeps the name
            // its factory gave, or stays null.
            string initialName = null;
            // Stays null for unrecognized input, and null is then returned.
            RenderGroup group = null;

            // appropriate factories
            if (unknown is IIntegralSystem)
            {
                // A disconnected client, or one without a DVR system, leaves the stream list
                // empty, so group stays null and null is returned.
                IIntegralSystem client = unknown as IIntegralSystem;
                if (client.IsConnected)
                {
                    if (client.DvrSystem != null)
                        streams.AddRange(GetLiveStreamsFromSystem(client.DvrSystem));
                }

                // Set the name
                initialName = client.Name;
            }
            else if (unknown is IDVRSystem)
            {
                // The DVR system, source, stream and stream-list branches defer to RenderGroup
                // factories, so audio pairing below applies only to the client branch.
                group = RenderGroup.FromDVRSystem(unknown as IDVRSystem);
            }
            else if (unknown is ISource)
            {
                group = RenderGroup.FromSource(unknown as ISource);
            }
            else if (unknown is IEnumerable<IStream>)
            {
                // This test comes before the single-stream test, so an object that is both a
                // stream list and a stream is treated as a list.
                group = RenderGroup.FromStreams(unknown as IEnumerable<IStream>);
            }
            else if (unknown is IStream)
            {
                group = RenderGroup.FromStream(unknown as IStream);
            }
            else if (unknown is RenderGroup)
            {
                // An existing render group is returned as is, not copied; a later name assignment
                // would change the caller's instance.
                group = unknown as RenderGroup;
            }

            // deal with our streams list created in this scope
            if (streams.Count > 0)
            {
                // derive the appropriate layoutformat from count
                if (streams.Count <= 1)
                    group = new RenderGroup(LayoutFormat._1x1);
                else if (streams.Count <= 4)
                    group = new RenderGroup(LayoutFormat._2x2);
                else if (streams.Count <= 9)
                    group = new RenderGroup(LayoutFormat._3x3);
                else if (streams.Count <= 16)
                    group = new RenderGroup(LayoutFormat._4x4);
                else if (streams.Count <= 25)
                    group = new RenderGroup(LayoutFormat._5x5);
                else
                    group = new RenderGroup(LayoutFormat._6x6);

                // for each stream, map one to one with a camera
                int id = 0;
                // Keys run 0..Count-1 in list order. The layout is the smallest square that holds
                // the count, for example 5 streams give a 3x3. The stream list is capped at 36, so
                // 6x6 always fits.
                foreach (IStream stream in streams)
                {
                    // For each stream, add a collection of the stream itself, and 
                    // any associated audio channel that goes with it
                    StreamCollection streamColl = new StreamCollection();
                    streamColl.Add(stream);
                    IAudioChannel audioChn = GetAssociatedAudio(stream);
                    if (audioChn != null)
                        streamColl.Add(audioChn);
                    RenderGroupItem item = new RenderGroupItem(streamColl);
                        
                    // Stuff into the group
                    group.Items.Add(id++, item);
                }
            }

            // ok
            if (group != null && String.IsNullOrEmpty(group.Name))
            {
                // A name already set on the group is kept; only an empty one is filled.
                group.Name = initialName;
            }

            // done
            return group;
        }

        /// <summary>
        /// Returns at most 36 cameras, the capacity of the largest 6x6 layout, in recorder then
        /// camera order. Disconnected systems and recorders add nothing.
        /// </summary>
        private static IStream[] GetLiveStreamsFromSystem(IDVRSystem sys)
        {
            List<IStream> ret = new List<IStream>();
            if (sys.IsConnected)
                foreach (IRecorder rec in sys.Recorders)
                {
                    if (rec.IsConnected)
                        foreach (ICamera cam in rec.Cameras)
                        {
                            // Ordering is strictly based on stream id order
                            ret.Add(cam);

                            // up to 6x6
                            if (ret.Count >= 36)
                                break;
                        }

                    // up to 6x6
                    if (ret.Count >= 36)
                        break;
                }

            // done
            return ret.ToArray();
        }

        /// <summary>
        /// Given a search instance and the previous render group the search originated from, obtain the a RenderGroup suitable for displaying the search results.
        /// </summary>
        /// <param name="search">The Search that the InputRenderGroup triggered</param>
        /// <param name="InputRenderGroup">RenderGroup that is now in search mode.</param>
        /// <returns>The resultant render group thast represents the results of this search, mapped items from the InputRenderGroup.</returns>
        public static RenderGroup GenerateSearchResultRenderGroup(ISearch search, RenderGroup InputRenderGroup)
        {
            // Builds a result group with the same layout and the same cell keys, so a search
            // result stays in the cell it came from.
            RenderGroup result = new RenderGroup(InputRenderGroup.Layout);
            foreach (int cell in InputRenderGroup.Items.Keys)
            {
                // Cells rendered as data counts have no search counterpart and are left out of the
                // result.
                if (InputRenderGroup.Items[cell].RenderDestinationType == typeof(ObraNia.Sources.UI.DataCountControl).FullName) continue;

                StreamCollection streamColl = new StreamCollection();
                foreach (IStream srcStream in InputRenderGroup.Items[cell].Streams)
                {
                    foreach (IStream srchStream in search.OutputStreams)
                    {
                        // A search output matches either as a child of the live stream or as the
                        // stream itself. Only the first match per source stream is taken.
                        if (ReferenceEquals(srchStream.Parent, srcStream) || ReferenceEquals(srchStream, srcStream))
                        {
                            streamColl.Add(srchStream);
                            break;
                        }
                    }
                }
                // Cells with no matching search output are left out, not stored as empty items.
                if (streamColl.Count > 0)
                {
                    // Pan, tilt, zoom and unique id are carried over so the view keeps its framing
                    // and identity between live and search.
                    RenderGroupItem tempRenderGroupItem = new RenderGroupItem(streamColl, InputRenderGroup.Items[cell].RenderDestinationType);
                    tempRenderGroupItem.Pan = InputRenderGroup.Items[cell].Pan;
                    tempRenderGroupItem.Tilt = InputRenderGroup.Items[cell].Tilt;
                    tempRenderGroupItem.Zoom = InputRenderGroup.Items[cell].Zoom;
                    tempRenderGroupItem.ValidPtz = InputRenderGroup.Items[cell].ValidPtz;
                    tempRenderGroupItem.UniqueId = InputRenderGroup.Items[cell].UniqueId;
                    result.Items.Add(cell, tempRenderGroupItem);
                }
            }
            return result;
        }

        /// <summary>
        /// Given a render group that contains search instances, obtain the render group that will replicate it as a live version
        /// </summary>
        /// <param name="input">Search Render Group to replicate for live.</param>
        /// <returns>A Render Group suitable for live rendering mapped to the input Render group.</returns>
        public static RenderGroup GenerateLiveRenderGroup(RenderGroup input)
        {
            // Every input cell is kept. Seekable (playback) streams are swapped for their parent
            // live stream, and other streams pass through unchanged.
            RenderGroup result = new RenderGroup(input.Layout);
            foreach (KeyValuePair<int, RenderGroupItem> item in input.Items)
            {
                StreamCollection streamColl = new StreamCollection();
                foreach (IStream stream in item.Value.Streams)
                {
                    // A seekable stream whose parent is null adds a null entry here.
                    if (stream is ISeekableStream) streamColl.Add(stream.Parent);
                    else streamColl.Add(stream);
                }
                RenderGroupItem tempRenderGroupItem = new RenderGroupItem(streamColl, item.Value.RenderDestinationType);
                tempRenderGroupItem.Pan = item.Value.Pan;
                tempRenderGroupItem.Tilt = item.Value.Tilt;
                tempRenderGroupItem.Zoom = item.Value.Zoom;
                tempRenderGroupItem.ValidPtz = item.Value.ValidPtz;
                tempRenderGroupItem.UniqueId = item.Value.UniqueId;
                result.Items.Add(item.Key, tempRenderGroupItem);
            }
            return result;
        }

        /// <summary>
        /// Generate a search modification block to be overlayed onto the search results block using the Search dragdrop extension.
        /// </summary>
        /// <param name="inputStreams">The search streams that are the source of the new search</param>
        /// <param name="searchResultRenderGroup">The result that is the destination of this new search</param>
        /// <returns>The search modification render group.</returns>
        public static RenderGroup GenerateSearchModificationRenderGroup(IEnumerable<IStream> inputStreams, RenderGroup searchResultRenderGroup)
        {
            // Maps each result cell to the input stream that is the parent of one of its streams.
            // Cells with no match are dropped.
            RenderGroup result = new RenderGroup(searchResultRenderGroup.Layout);
            foreach (int cell in searchResultRenderGroup.Items.Keys)
            {
                StreamCollection streamColl = new StreamCollection();
                foreach (IStream srcStream in searchResultRenderGroup.Items[cell].Streams)
                {
                    foreach (IStream srchStream in inputStreams)
                    {
                        // Unlike the search-result mapping, only the parent link is tested here,
                        // not the stream itself.
                        if (ReferenceEquals(srcStream.Parent, srchStream))
                        {
                            streamColl.Add(srchStream);
                            break;
                        }
                    }
                }
                if (streamColl.Count > 0)
                {
                    RenderGroupItem tempRenderGroupItem = new RenderGroupItem(streamColl, searchResultRenderGroup.Items[cell].RenderDestinationType);
                    tempRenderGroupItem.Pan = searchResultRenderGroup.Items[cell].Pan;
                    tempRenderGroupItem.Tilt = searchResultRenderGroup.Items[cell].Tilt;
                    tempRenderGroupItem.Zoom = searchResultRenderGroup.Items[cell].Zoom;
                    tempRenderGroupItem.ValidPtz = searchResultRenderGroup.Items[cell].ValidPtz;
                    tempRenderGroupItem.UniqueId = searchResultRenderGroup.Items[cell].UniqueId;
                    result.Items.Add(cell, tempRenderGroupItem);
                }
            }
            return result;
        }
    }
}
