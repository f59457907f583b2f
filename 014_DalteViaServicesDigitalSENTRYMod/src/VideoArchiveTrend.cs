/*
 * Holds, for one date, the oldest video on disk and the oldest on tape, either of which may be
 * null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class VideoArchiveTrend
    {
        public System.DateTime OnDate { get; set; }
        public Nullable<System.DateTime> OldestVideoOnDisk { get; set; }
        public Nullable<System.DateTime> OldestVideoOnTape { get; set; }
    }
}
