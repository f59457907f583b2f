/*
 * Shows live data transaction items as text lines in the GenericText3 slot of the render
 * destination's video overlay. Redraws are requested on each Select and on a one-shot one-second
 * timer that re-arms itself after each tick, both while holding a lock on the shared _items
 * collection. DrawOverlay prunes items older than 30 seconds, then either splits the newest item
 * into lines or takes items around it, capped by MaxHistoricalItemsLimit.
 */
namespace ObraNia.Sources
{
    using System;
    using System.Threading;
    using Integral.Archiving.Contracts;

    internal class LiveDataVideoOverlayRenderHelper : PersistantDataChannelRenderHelper
    {
        /// <summary>
        /// Armed with a period of 0, so it fires once per arming and each tick must re-arm it;
        /// ticks therefore never overlap.
        /// </summary>
        private Timer _timer;

        internal LiveDataVideoOverlayRenderHelper()
        {
            _timer = new Timer(Timer_Elapsed);
        }

        protected override void Initialize()
        {
            IVideoOverlay overlay = this.RenderDestination as IVideoOverlay;

            if (overlay != null)
            {
                overlay.EnabledItems |= VideoOverlayItems.GenericText3;
            }

            // First redraw comes one second after initialization; Timer_Elapsed re-arms it from
            // then on.
            _timer.Change(1000, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (_timer != null)
            {
                // The timer is halted, disposed and nulled, so a second Dispose call skips this
                // block.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _timer.Dispose();
                _timer = null;
            }

            IVideoOverlay overlay = this.RenderDestination as IVideoOverlay;

            if (overlay != null)
            {
                // mask-off items that we are letting go
                overlay.EnabledItems &= ~VideoOverlayItems.GenericText3;
            }


            base.Dispose(disposing);
        }

        public override void Select(DataTransactionItem item)
        {

            lock (this._items)
            {
                base.Select(item);

                object obj = this.RenderDestination;

                if (obj is IVideoOverlay)
                    SynchronizeCall(new WaitCallback(DrawOverlay), DateTime.UtcNow);
            }
        }

        private void Timer_Elapsed(object state)
        {
            // Pauses the timer for the redraw; if that change fails, the tick is dropped and the
            // timer is not re-armed.
            if (!TryChangeTimer(_timer, Timeout.Infinite, Timeout.Infinite))
                return;

            lock (this._items)
            {
                object obj = this.RenderDestination;

                if (obj is IVideoOverlay)
                    SynchronizeCall(new WaitCallback(DrawOverlay), DateTime.UtcNow);
            }

            TryChangeTimer(_timer, 1000, 0);
        }

        private void DrawOverlay(object data)
        {
            IVideoOverlay ovr = this.RenderDestination as IVideoOverlay;
            DataTransactionItemCollection itemCollection = this._items;

            string[] lines = new string[0];

            if (ovr != null && itemCollection != null && itemCollection.Count > 0)
            {
                // Items created more than 30 seconds before this moment are removed from _items
                // itself; for example, one created 31 s ago is dropped.
                DateTime timeStamp = DateTime.UtcNow;

                // remove old items
                itemCollection.RemoveAll(
                    item => item.CreationTime < timeStamp.AddSeconds(-30));

                if (itemCollection.Count > 0)
                {
                    int iCurrent = itemCollection.Count - 1;

                    // A newest item whose text holds a newline is shown alone, one line per
                    // non-empty segment; for example, with a limit of 3, "a\n\nb\nc\nd" yields a,
                    // b, c.
                    if (iCurrent >= 0 &&
                        itemCollection[iCurrent] != null &&
                        itemCollection[iCurrent].ToString().Contains("\n"))
                    {
                        int iLine = 0;
                        var list = new System.Collections.Generic.List<string>();
                        foreach (var s in itemCollection[iCurrent].ToString().Split('\n'))
                        {
                            if (s.Length > 0)
                            {
                                list.Add(s);
                                if (++iLine >= MaxHistoricalItemsLimit)
                                    break;
                            }
                        }
                        lines = list.ToArray();
                    }
                    else
                    {
                        // Otherwise lines come from items gathered around the newest index; a null
                        // entry leaves a null line.
                        var itemsNAround = itemCollection.FindNAroundIndex(iCurrent, MaxHistoricalItemsLimit);
                        lines = new string[itemsNAround.Length];
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (itemsNAround[i] != null)
                                lines[i] = itemsNAround[i].ToString();
                        }
                    }
                }

            }

            // Runs even when nothing survived pruning, so an empty array replaces the previously
            // shown text.
            if (ovr != null)
                ovr.SetGenericTextOverlayData(VideoOverlayItems.GenericText3, lines);
        }
    }
}
