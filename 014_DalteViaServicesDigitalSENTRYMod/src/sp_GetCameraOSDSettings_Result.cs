/*
 * One overlay item setting for a camera: its position and position format, the text, background
 * and shadow colours, and the font.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetCameraOSDSettings_Result
    {
        public int CameraId { get; set; }
        public int OverlayItem { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int PositionFormat { get; set; }
        public int ColorText { get; set; }
        public int ColorBackground { get; set; }
        public int ColorShadow { get; set; }
        public string FontName { get; set; }
        public int FontHeight { get; set; }
        /// <summary>
        /// The Visible and Enabled values are ints rather than bools, so compare them with numbers,
        /// not true or false.
        /// </summary>
        public int VisibleText { get; set; }
        public int VisibleBackground { get; set; }
        public int VisibleShadow { get; set; }
        public int Enabled { get; set; }
    }
}
