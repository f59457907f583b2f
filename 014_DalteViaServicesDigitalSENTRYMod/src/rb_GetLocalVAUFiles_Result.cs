/*
 * One result row with a video file id, an unnamed text column, a short file date and a file
 * number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class rb_GetLocalVAUFiles_Result
    {
        public int videofileid { get; set; }
        public string Column1 { get; set; }
        public short filedate { get; set; }
        public int filenumber { get; set; }
    }
}
