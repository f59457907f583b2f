using DSGraphSupport;
using System;

namespace ObraNia.Sources
{
    public class TransportAbstraction : ITransport
    {
        private IIntegralTransport mZenvitoTransport;

        /// <summary>
        /// A failed cast leaves the field null, and every later member then throws
        /// NullReferenceException.
        /// </summary>
        public TransportAbstraction(Object IIntegralTransport)
        {
            mZenvitoTransport = IIntegralTransport as IIntegralTransport;
        }

        /// <summary>
        /// Get the duration from source start to end (different event, range of time... etc.)
        /// </summary>
        public TimeSpan Duration
        {
            // Any failure from the native call returns zero rather than throwing, so a zero
            // duration may also mean an error.
            get
            {
                long timeSpanTicks = 0;
                if (mZenvitoTransport.GetDuration(ref timeSpanTicks) == DSGSReturnCodes.DSGSNoError)
                    return new TimeSpan(timeSpanTicks);
                else
                    return new TimeSpan(0);
            }
        }

        /// <summary>
        /// Get or set the current offset in the source from source start
        /// </summary>
        public TimeSpan CurrentPosition
        {
            set
            {
                long timeSpanTicks = value.Ticks;
                // The return code is ignored here. Use SetCurrentPositionFinal when success must
                // be known.
                mZenvitoTransport.SetCurrentPosition(timeSpanTicks);
            }
            get
            {
                long timeSpanTicks = 0;
                if (mZenvitoTransport.GetCurrentPosition(ref timeSpanTicks) == DSGSReturnCodes.DSGSNoError)
                    return new TimeSpan(timeSpanTicks);
                else
                    return new TimeSpan(0);
            }
        }

        /// <summary>
        /// Advance one sample forward or backwards
        /// </summary>
        /// <param name="Forward"></param> True = Forward, False = Backward
        public TransportReturnCodes SampleAdvance(bool Forward)
        {
            // true is passed as 1 and false as 0. NoError is always returned, whatever the native
            // call returns.
            mZenvitoTransport.SampleAdvance(Convert.ToInt32(Forward));
            return TransportReturnCodes.NoError;
        }

        /// <summary>
        /// Begin or resume play.  Play is also used to change playback rates between
        /// positive values.  If the user wants to use a negative playback rate, then
        /// the user must call Stop() followed by Play() with a different playback
        /// rate.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes Play()
        {
            if (mZenvitoTransport.Play() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }
        public TransportReturnCodes Play(double Rate)
        {
            if (mZenvitoTransport.PlayAtRate(Rate) == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }
        /// <summary>
        /// Pause play.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes Pause()
        {
            if (mZenvitoTransport.Pause() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }
        /// <summary>
        /// Always reports NoError and makes no native call.
        /// </summary>
        public TransportReturnCodes PauseWithRefresh()
        {
            return TransportReturnCodes.NoError;
        }

        /// <summary>
        /// Stop play.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes Stop()
        {
            if (mZenvitoTransport.Stop() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }
        /// <summary>
        /// Play at a negative real time speed.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes PlayReverse()
        {
            if (mZenvitoTransport.PlayReverse() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }

        /// <summary>
        /// Play at the fastest speed allowed in the reverse direction.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes PlayFastReverse()
        {
            if (mZenvitoTransport.PlayFastReverse() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }

        /// <summary>
        /// Play forward towards the beginning of file.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes PlayBOF()
        {
            if (mZenvitoTransport.PlayBOF() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }

        /// <summary>
        /// Play at the fastest speed allowed in the forward direction.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes PlayFastForward()
        {
            if (mZenvitoTransport.PlayFastForward() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }

        /// <summary>
        /// Play forward towards the end of file.
        /// <returns>TransportReturnCodes.NoError or TransportReturnCodes.Error</returns> returns HRESULT 
        /// </summary>
        public TransportReturnCodes PlayEOF()
        {
            if (mZenvitoTransport.PlayEOF() == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }

        /// <summary>
        /// Get current playback rate
        /// </summary>
        public double Rate
        {
            get
            {
                double rate = 0;
                // The return code is ignored, so on failure the rate stays at 0.
                mZenvitoTransport.GetRate(out rate);
                return rate;
            }
        }
        		
		/// <summary>
        /// Enables the external handling of the persistence time for a still.
        /// </summary>
        public bool EnableScrunchMode
        {
            // Only stored here; nothing in this class reads it.
            get;
            set;
        }
        /// <summary>
        /// Returns true if is running
        /// </summary>
        public bool IsRunning
        {
            get
            {
                int result = 0;
                // Any nonzero value counts as running. If the call fails, the initial 0 is kept
                // and the result reads as false.
                mZenvitoTransport.IsRunning(out result);
                return result == 0 ? false : true;
            }
        }


        /// <summary>
        /// True if exporting
        /// </summary>
        public bool IsExporting
        {
            get
            {
                int result = 0;
                mZenvitoTransport.IsExporting(out result);
                return result == 0 ? false : true;
            }
        }

        public TimeSpan StopPosition
        {
            set { mZenvitoTransport.SetStopPosition(value.Ticks); }
        }

        public System.TimeSpan ConvertAbsoluteTimeToAdjustedTime(System.DateTime AbsTime)
        {
            long adj = 0;
            // Absolute time goes in as a UTC FILETIME, 100-nanosecond units since 1601. The
            // adjusted result is read as TimeSpan ticks, which use the same unit size.
            mZenvitoTransport.ConvertAbsoluteTimeToAdjustedTime(AbsTime.ToFileTimeUtc(), out adj);
            return TimeSpan.FromTicks(adj);
        }

        public System.DateTime ConvertAdjustedTimeToAbsoluteTime(System.TimeSpan AdjustedTime)
        {
            long abs = 0;
            mZenvitoTransport.ConvertAdjustedTimeToAbsoluteTime(AdjustedTime.Ticks, out abs);
            // The native value is read as a UTC FILETIME, so the returned DateTime has Kind Utc.
            // If the call fails, abs stays 0, which gives the 1601 epoch.
            return DateTime.FromFileTimeUtc(abs);
        }

        public TransportReturnCodes SetCurrentPositionFinal(System.TimeSpan currentPosition)
        {
            var ticks = currentPosition.Ticks;
            var hr = mZenvitoTransport.SetCurrentPosition(ticks);
            if (hr == DSGSReturnCodes.DSGSNoError)
                return TransportReturnCodes.NoError;
            return TransportReturnCodes.Error;
        }
    }
}
