using System;
using System.Collections.Generic;
using System.Threading;

using Integral.Common;
using Integral.Common.Utility;
using Integral.ErrorHandler;
using Integral.Rview;
using GardaRia.ServiceReferences.TD;
using Integral.Time;
using Equations;

namespace ObraNia.Sources
{
    /// <summary>
    /// A provider that notifies of data count updates.
    /// </summary>
    class DataPointDataCountProvider : PollingDataProvider
    {
        /// <summary>
        /// Polls the host for transaction counts and pushes them to the render helper.
        /// </summary>
        DataCountRenderHelper _renderer;
        DateTime _renderTime = DateTime.MinValue;

        /// <summary>
        /// Constructs a provider for the specfied data channel.
        /// </summary>
        /// <param name="dataChannel">The <see cref="DataPointDataChannel"/>.</param>
        /// <param name="parameter">Optional rendering parameters.</param>
        internal DataPointDataCountProvider(DataPointDataChannel dataChannel, RenderParameter parameter) : base(dataChannel, parameter)
        {
        }

        /// <summary>
        /// Called when rendering has started.
        /// </summary>
        /// <param name="info">Information about the rendering implementation.</param>
        protected override void OnRender(IStreamRenderInfo info)
        {
            // The helper is created once, and only the info from that first OnRender call is added
            // to it.
            if (null == _renderer)
            {
                _renderer = new DataCountRenderHelper();
                _renderer.Add(info);
            }
            // Reset on every render, so the default count window starts at the latest render.
            _renderTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Called when rendering has been stopped.
        /// </summary>
        /// <param name="info">Information about the rendering implementation.</param>
        protected override void OnUnrender(IStreamRenderInfo info)
        {
            if (null != _renderer)
            {
                _renderer.Remove(info);
            }
        }

        /// <summary>
        /// Called by the polling timer at each tick.
        /// </summary>
        protected override void PollingTimerTick()
        {
            int dataCount = 0;

            DataPointConnection connection = this.Connection;
            DataPointDataChannel channel = this.DataChannel;
            if (null != connection && null != channel)
            {
                // By default the window runs from the last render, or the last reset of the
                // render's counter, to now, both in UTC; a DATA_COUNT_TIMERANGE parameter may
                // replace either bound.
                StreamRenderInfo info = this.RenderInfo as StreamRenderInfo;
                DateTime start = info != null ? info.CountStart(_renderTime) : _renderTime;
                DateTime end = DateTime.UtcNow;
                ITimeRange timeRange = this.TimeRange;
                if (null != timeRange)
                {
                    timeRange.GetTimeRange(ref start, ref end);
                }

                IDataFilter filter = this.Filter;
                // With no filter, the date count is used. A DataPointFilter is counted by its Id
                // on the host. Any other filter is counted by its equation.
                if (null == filter)
                {
                    dataCount = connection.GetTransactionCountByDate(channel, start, end);
                }
                else if (filter is DataPointFilter)
                {
                    dataCount = connection.GetTransactionCountByFilter(channel, filter as DataPointFilter, start, end);
                }
                else
                {
                    dataCount = connection.GetTransactionCountByQuery(channel, filter.Filter, start, end);
                }
            }

            // When OnRender has not run yet, the count is still fetched from the host but not
            // shown.
            if (null != _renderer)
            {
                // update if supported
                _renderer.Update(this.RenderInfo, dataCount);
            }
        }

        /// <summary>
        /// Disposes all resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != _renderer)
                {
                    _renderer = null;
                }
            }
            base.Dispose(disposing);
        }

        private DataPointConnection Connection
        {
            get
            {
                // The cast throws when the channel's source is not a DataPointSource.
                DataPointSource source = (DataPointSource)this.DataChannel.Source;
                return source.Connection;
            }
        }

        private DataPointDataChannel DataChannel
        {
            get { return (DataPointDataChannel)base.DataChannel; }
        }

        private IDataFilter Filter
        {
            get 
            {
                // Read into a local once so a concurrent change of RenderInfo cannot swap it
                // between the null check and its use.
                IStreamRenderInfo info = this.RenderInfo;   // Thread-Safe Read
                IDataFilter filter;
                if (info != null && RenderParameter.TryGetValue<IDataFilter>("DATA_FILTER", out filter, info.RenderParameters))
                {
                    return filter;
                }
                return null;
            }
        }

        private ITimeRange TimeRange
        {
            get
            {
                IStreamRenderInfo info = this.RenderInfo;   // Thread-Safe Read
                ITimeRange timeRange;
                if (info != null && RenderParameter.TryGetValue<ITimeRange>("DATA_COUNT_TIMERANGE", out timeRange, info.RenderParameters))
                {
                    return timeRange;
                }
                return null;
            }
        }
    }
}
