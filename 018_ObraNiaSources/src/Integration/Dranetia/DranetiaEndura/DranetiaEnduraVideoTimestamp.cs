/*
 * Holds the four fields of a video timestamp record and converts its seconds and microseconds to a
 * UTC DateTime.
 */
using System;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    class DranetiaEnduraVideoTimestamp
    {
        private uint _time;
        private uint _microtm;
        private Int16 _timezone;
        private Int16 _dstoffset;

        public DranetiaEnduraVideoTimestamp(uint time, uint microtm, Int16 timezone, Int16 dstoffset)
        {
            _time = time;
            _microtm = microtm;
            _timezone = timezone;
            _dstoffset = dstoffset;
        }

        public uint time  
        { 
            get
            {
                return _time; 
            }
        }

        public uint microtm 
        {             
            get
            {
                return _microtm; 
            }
        }

        public Int16 timezone 
        {             
            get
            {
                return _timezone; 
            }
        }

        public Int16 dstoffset 
        {             
            get
            {
                return _dstoffset; 
            }
        }

        /// <summary>
        /// Treats time as seconds since the Unix epoch and microtm as microseconds: time 90 and
        /// microtm 250000 give 90.25 seconds after the epoch, in UTC. timezone and dstoffset are
        /// not applied.
        /// </summary>
        public DateTime ToDateTime()
        {
            DateTime startUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double seconds = time + microtm / 1e6;

            return startUtc.AddSeconds(seconds);
        }
    }
}
