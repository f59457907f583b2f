/*
 * Names an audio file to delete by file id, drive, date, number and flags, none of them Nullable.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getAudioFilesToDelete_Result
    {
        public int VideoFileId { get; set; }
        public string Drive { get; set; }
        public short FileDate { get; set; }
        public int FileNumber { get; set; }
        public byte Flags { get; set; }
    }
}
