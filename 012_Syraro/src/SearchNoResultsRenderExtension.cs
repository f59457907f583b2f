/*
 * Render extension that fills render panel slots with a "no search results" text. It offers a
 * Replace possibility only when no new streams arrive for a slot. By default it also requires that
 * the matching item of the input render group had streams. RenderRange writes the text and
 * UnrenderRange removes it, and SearchPlaybackDragDropExtension replaces the input group after
 * each search.
 */
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    class SearchNoResultsRenderExtension : IRenderExtension
    {
        RenderGroup _inputRenderGroup;

        public SearchNoResultsRenderExtension(RenderGroup inputRenderGroup)
        {
            _inputRenderGroup = inputRenderGroup;
        }

        /// <summary>
        /// When true, the message appears only for slots whose input item had streams, so empty
        /// slots stay blank.
        /// </summary>
        bool _showOnlyWhenItemHasStreams = true;

        public SearchNoResultsRenderExtension(RenderGroup inputRenderGroup, bool showOnlyWhenItemHasStreams)
            : this(inputRenderGroup)
        {
            _showOnlyWhenItemHasStreams = showOnlyWhenItemHasStreams;
        }

        #region IRenderExtension Members

        public RenderPossibility[] GetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            if (_inputRenderGroup == null)
                return null;

            // Only a slot that receives no new streams can show the message.
            if (newStreams.Count == 0)
            {
                bool hasItem = false;
                if (_inputRenderGroup != null)
                {
                    if (!_showOnlyWhenItemHasStreams)
                    {
                        hasItem = true;
                    }
                    else
                    {
                        RenderGroupItem item = null;
                        // The slot's DestinationIndex is the key into the input group; a slot with
                        // no input item gets no message.
                        if (_inputRenderGroup.Items.TryGetValue(existingItem.DestinationIndex, out item))
                        {
                            hasItem = item.Streams.Count > 0;
                        }
                    }
                }

                if (hasItem)
                {

                    var rp = new RenderPossibility();
                    rp.RenderAction = RenderAction.Replace;
                    // Returns a single Replace possibility with this extension as provider and no
                    // destination type.
                    rp.DestinationType = null;
                    rp.RenderProvider = this;
                    return new RenderPossibility[] { rp };
                }
            }

            return null;
        }

        public object CreateDestination(string destinationType)
        {
            return null;
        }

        public void RenderRange(RenderPanelItem[] items)
        {
            foreach (var item in items)
            {
                item.Text = Properties.Resources.NoSearchResults;
            }
        }

        public void UnrenderRange(RenderPanelItem[] items)
        {
            foreach (var item in items)
            {
                // ClearValue removes the locally set Text, so the property falls back to its
                // default or styled value.
                item.ClearValue(RenderPanelItem.TextProperty);
            }
        }

        public bool SupportsBackgroundRendering
        {
            get { return false; }
        }

        public event RenderProgressEventHandler RenderProgress;
        void OnRenderProgressChanged()
        {
            var e = RenderProgress;
            if (e != null)
                e(this, new RenderProgressEventArgs(100));
        }

        #endregion

        public RenderGroup InputRenderGroup
        {
            get { return _inputRenderGroup; }
            set { _inputRenderGroup = value; }
        }
    }
}
