/*
 * Same fields as vs_getAudioFilesToDelete_Result, but here every field can be null, where the
 * audio version allows it only for Drive.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getVideoFilesToDelete_Result
    {
        public Nullable<int> VideoFileId { get; set; }
        public string Drive { get; set; }
        public Nullable<short> FileDate { get; set; }
        public Nullable<int> FileNumber { get; set; }
        public Nullable<byte> Flags { get; set; }
    }
}
