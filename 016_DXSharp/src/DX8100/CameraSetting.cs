/*
 * Three byte fields for resolution, quality and maximum frame rate, three bytes in total.
 */
namespace DXSharp.DX8100
{
    public struct CameraSetting
    {
        public byte ImageResolution;
        public byte ImageQuality;
        public byte MaxFrameRate;
    }
}
