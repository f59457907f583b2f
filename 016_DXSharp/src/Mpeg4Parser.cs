/*
 * Decides whether an MPEG-4 frame is a key frame. It finds the first 0,0,1 start code in the first
 * 1024 bytes that is followed by 0xB6, a VOP start, and reads that VOP's coding type.
 */
namespace DXSharp
{
    public class Mpeg4Parser : FrameParser
    {
        public static readonly byte[] StartCode = new byte[] { 0, 0, 1 };
        public static readonly uint VopStartCode = 0xB6;

        public override bool IsKeyFrame(byte[] data)
        {
            int startIndex = 0;
            int readWindow = 1024;
            if (readWindow > data.Length)
            {
                readWindow = data.Length;
            }

            uint videoObjectStartCode = 0;
            do
            {
                startIndex = IndexOf(data, StartCode, startIndex, readWindow);
                if (startIndex < 0) { return false; }
                startIndex += StartCode.Length;

                if (startIndex >= data.Length) { return false; }
                videoObjectStartCode = data[startIndex];
            } while (videoObjectStartCode != VopStartCode);
            startIndex++;

            if (startIndex >= data.Length) { return false; }
            // The top two bits are vop_coding_type, and 0 marks an intra-coded VOP.
            byte type = (byte)(data[startIndex] >> 6);

            return type == 0;
        }
    }
}
