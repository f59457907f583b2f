/*
 * Two single-byte fields, SensorNumber and CameraNumber, two bytes in all.
 */
namespace DXSharp.DX4600
{
    public struct Origin{
        public byte SensorNumber;
        public byte CameraNumber;
    }
}
