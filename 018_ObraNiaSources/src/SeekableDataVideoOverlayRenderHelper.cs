namespace ObraNia.Sources
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using Integral.Archiving.Contracts;


    /// <summary>
    /// Recorded-video overlay: precomputes a display window for every line and shows the lines
    /// whose window contains the playback position.
    /// </summary>
    internal class SeekableDataVideoOverlayRenderHelper : PersistantDataChannelRenderHelper
    {
        private Timer _timer;
        private List<LineItem> _lines;
        /// <summary>
        /// Time each line stays visible, in milliseconds; replaced in Initialize by the historical
        /// limit when that lies between 0 and 60000.
        /// </summary>
        private int _timeout = 30000;
        /// <summary>
        /// Maximum lines visible at one time; excess lines have their display windows shortened or
        /// redistributed.
        /// </summary>
        private int _maxItemCount = 10;

        internal SeekableDataVideoOverlayRenderHelper()
        {
            _timer = new Timer(Timer_Elapsed);
            _lines = new List<LineItem>();
        }

        protected override void Initialize()
        {
            IVideoOverlay overlay = this.RenderDestination as IVideoOverlay;

            if (overlay != null)
            {
                overlay.EnabledItems |= VideoOverlayItems.GenericText3;
            }

            // Outside 0..60000 ms the default of 30 seconds is used; for example a 90 s limit
            // gives 30000, and a 20 s limit gives 20000.
            int temp = (int)this.MaxHistoricalTimeLimit.TotalMilliseconds;

            // some reasonable limit for max absolute time limit.
            if (temp > 60000 || temp < 0)
            {
                _timeout = 30000;
            }
            else
            {
                _timeout = temp;
            }

            _timer.Change(1000, 0);
        }

        public override void AddRange(DataTransactionItem[] items)
        {
            base.AddRange(items);

            // The whole line table is rebuilt from all items on every batch, so timings stay
            // consistent across batches.
            GenerateLineItemList();
        }

        /// <summary>
        /// Single adds are ignored; only AddRange feeds this helper.
        /// </summary>
        public override void Add(DataTransactionItem item)
        {
            // not used here
        }

        public override void Clear()
        {
            _lines.Clear();
            base.Clear();
        }

        public override void Select(DataTransactionItem item)
        {
            object obj = this.RenderDestination;

            if (obj is IVideoOverlay)
                SynchronizeCall(new WaitCallback(DrawOverlay), null);
        }

        protected override void Dispose(bool disposing)
        {
            if (_timer != null)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _timer.Dispose();
                _timer = null;
            }

            if (_lines != null)
            {
                _lines.Clear();
                _lines = null;
            }

            IVideoOverlay overlay = this.RenderDestination as IVideoOverlay;

            if (overlay != null)
            {
                // mask-off items that we are letting go
                overlay.EnabledItems &= ~VideoOverlayItems.GenericText3;
            }


            base.Dispose(disposing);
        }

        private void GenerateLineItemList()
        {
            _lines.Clear();

            foreach (DataTransactionItem item in this._items)
            {
                string data = item.ToString();

                if (data.Contains("\n"))
                {
                    // Splitting on both CR and LF turns CRLF into an empty entry, which the length
                    // check below discards.
                    string[] lines = data.Split('\n', '\r');

                    foreach (string lineData in lines)
                    {
                        if (lineData.Length > 0)
                        {
                            var line = new LineItem()
                            {
                                Item = item,
                                Text = lineData,
                                Start = item.TimeStamp
                            };

                            _lines.Add(line);
                        }
                    }
                }
                else
                {
                    var line = new LineItem()
                    {
                        Item = item,
                        Text = data,
                        Start = item.TimeStamp
                    };

                    _lines.Add(line);
                }
            }

            // scope the end times based on max interval and max overlayed items.
            DateTime testTime = DateTime.MinValue;
            int firstVisibleIndex = -1;

            // compute vertical line timings
            for (int ic = 0; ic < _lines.Count; ic++)
            {
                var line = _lines[ic];

                // Default window: visible from Start for the timeout, e.g. Start 10:00:00 with
                // 30000 ms ends at 10:00:30.
                line.End = line.Start.AddMilliseconds(_timeout);

                // computed first expected visible index
                // we assume the items in the list are
                // sorted by timestamp in ascending order
                testTime = line.Start;

                if (firstVisibleIndex < 0)
                {
                    // first entry in list,
                    // so we got to have the initial assumption
                    // of first index of visible item
                    firstVisibleIndex = ic;
                }

                // find the first visible item position
                while (firstVisibleIndex < ic)
                {
                    // Lines that ended before the current line starts are no longer on screen and
                    // leave the visible window.
                    if (_lines[firstVisibleIndex].End < testTime)
                    {
                        firstVisibleIndex++;
                    }
                    else
                    {
                        break;
                    }
                }

                int sameTimeCount = 0;

                // remove too many items and too big timing (visibility) gap
                while (ic - firstVisibleIndex + 1 > _maxItemCount)
                {
                    // count how many lines have the same
                    // timestamp as the first visible line
                    for (int jc = ic; jc < _lines.Count; jc++)
                    {
                        if (_lines[jc].Start == _lines[firstVisibleIndex].Start)
                        {
                            sameTimeCount++;
                        }
                        else if (sameTimeCount > 0)
                        {
                            break;
                        }
                        else
                        {
                            // we descovered a period of lines without same timestamps,
                            // so we are going to end the current item early and start
                            // the next one in the next position on the visible stack,
                            // this will cause the current item to be overlayed
                            // prematurelly, but prevent the too many lines overlap
                            // on top of each other problem

                            _lines[firstVisibleIndex].End = _lines[jc].Start;
                            firstVisibleIndex++;

                            break;
                        }
                    }

                    if (ic - firstVisibleIndex + 1 > _maxItemCount)
                    {
                        if (sameTimeCount > 0)
                        {
                            // if we get here, that means due to limited screen
                            // visibility, that there would be more than the
                            // allowed max lines rendered on screen.
                            // so we are going to recompute (histogram) spread the
                            // same timestamp items putting some some of them
                            // a litttle before and a littel after the
                            // due timestamp.

                            int maxTimeRange = _timeout;

                            // make sure there would not be more than one
                            // item showing in the same timeout interval

                            if (ic + sameTimeCount < _lines.Count)
                            {
                                maxTimeRange =
                                    (int)(_lines[ic + sameTimeCount].Start -
                                    _lines[firstVisibleIndex].Start).TotalMilliseconds;

                                if (maxTimeRange > _timeout)
                                {
                                    maxTimeRange = _timeout;
                                }
                            }

                            DateTime startRange = _lines[firstVisibleIndex].Start;
                            DateTime endRange = _lines[firstVisibleIndex].Start.AddMilliseconds(maxTimeRange);

                            // Range divided into sameTimeCount+1 steps; e.g. 12 tied lines over
                            // 26000 ms gives each = 2000 ms.
                            int each = maxTimeRange / (sameTimeCount + 1);

                            // parse the relevant (timestamp of the current line) lines and remap
                            for (int jc = firstVisibleIndex, kc = ic + sameTimeCount;
                                 jc < kc; jc++)
                            {
                                if (jc - firstVisibleIndex + 1 < sameTimeCount)
                                {
                                    // select lines
                                    // lines that are clearly not in the visibility window above this line
                                    _lines[jc].Start = startRange;
                                }
                                else
                                {
                                    // extra selected lines
                                    _lines[jc].Start = startRange.AddMilliseconds(((jc - firstVisibleIndex + 1) - _maxItemCount) * each);
                                }

                                if (jc - firstVisibleIndex > sameTimeCount)
                                {
                                    // selected lines
                                    // lines that are clearly not in the visibility window below this line
                                    _lines[jc].End = endRange;
                                }
                                else
                                {
                                    // extra selected lines
                                    _lines[jc].End = endRange.AddMilliseconds(-(sameTimeCount - jc + firstVisibleIndex) * each);
                                }
                            }

                            // Lines up to ic + sameTimeCount - 1 are now timed, so the outer loop resumes after them
                            // with a fresh visible window.
                            ic = (ic + sameTimeCount - 1);
                            firstVisibleIndex = ic;
                            break;
                        }
                    }
                }

            }

        }

        private void Timer_Elapsed(object state)
        {
            // One-shot like the live helper: disarm, draw, then rearm only if Dispose has not
            // nulled the timer.
            if (!TryChangeTimer(_timer, Timeout.Infinite, Timeout.Infinite))
                return;

            object obj = this.RenderDestination;

            if (obj is IVideoOverlay)
                SynchronizeCall(new WaitCallback(DrawOverlay), null);

            TryChangeTimer(_timer, 1000, 0);
        }

        private void DrawOverlay(object data)
        {
            IVideoOverlay ovr = RenderDestination as IVideoOverlay;
            StreamRenderInfo info = this.RenderInfo as StreamRenderInfo;

            // MinValue means no player position is available; nothing is then shown and the
            // overlay is cleared.
            DateTime targetTime = DateTime.MinValue;

            if (info != null)
            {
                StreamPlayer player = info.Player as StreamPlayer;

                if (player != null)
                {
                    targetTime = player.AbsolutionPosition;
                }
            }

            var sortedLines = new List<string>();

            if (targetTime > DateTime.MinValue)
            {
                // Window is half-open: a line shows from Start and is gone exactly at End.
                foreach (var item in this._lines.FindAll(
                    item => item.Start <= targetTime &&
                            targetTime < item.End))
                {
                    sortedLines.Add(item.Text);
                }
            }

            if (ovr != null)
                ovr.SetGenericTextOverlayData(VideoOverlayItems.GenericText3, sortedLines.ToArray());
        }

        class LineItem
        {
            public DataTransactionItem Item { get; set; }

            public string Text { get; set; }

            public DateTime Start { get; set; }

            public DateTime End { get; set; }

            public override string ToString()
            {
                return string.Format("{0} [{1} - {2}] ({3})", Text, Start, End, End - Start);
            }
        }
    }
}
