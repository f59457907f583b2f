/*
 * Row shape for a debugging query over audio file rows: file and storage ids, computer, file date
 * and number, rule, flags, fifteen-minute slot with its times, and full file name. Every value
 * column is nullable, so readers must check HasValue.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class f_dbg_GetAudioRows_Result
    {
        public Nullable<int> VideoFileId { get; set; }
        public Nullable<int> StorageLocationId { get; set; }
        public string ComputerName { get; set; }
        public Nullable<System.Int16> FileDate { get; set; }
        public Nullable<int> FileNumber { get; set; }
        public Nullable<byte> RuleNumber { get; set; }
        public Nullable<byte> Flags { get; set; }
        public Nullable<int> FifteenMinute { get; set; }
        public Nullable<System.DateTime> FifteenMinuteStartDateTime { get; set; }
        public Nullable<System.DateTime> FifteenMinuteEndDateTime { get; set; }
        public string FullFileName { get; set; }
    }
}
