/*
 * One on-screen overlay item for a camera. It holds position, position format, text, background
 * and shadow colours, font, three visibility values and an Enabled value. All of these are plain
 * ints except FontName, so none can be null and each reads 0 when unset.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CameraOSDSetting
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
        public int VisibleText { get; set; }
        public int VisibleBackground { get; set; }
        public int VisibleShadow { get; set; }
        public int Enabled { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
