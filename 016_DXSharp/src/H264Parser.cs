using System;
using System.Net;

namespace DXSharp
{
    public class H264Parser : FrameParser
    {
        public static readonly byte[] StartCode = new byte[] { 0, 0, 1 };
        public static readonly byte IDRPicture = 5;
        public static readonly byte NonIDRPicture = 1;

        public override bool IsKeyFrame(byte[] data)
        {
            int startIndex = 0;

            int readWindow = 1024;
            if (readWindow > data.Length)
            {
                readWindow = data.Length;
            }

            byte frameType = 0;
            do
            {
                startIndex = IndexOf(data, StartCode, startIndex, readWindow);
                if (startIndex < 0) { return false; }
                startIndex += StartCode.Length;

                if (startIndex >= data.Length) { return false; }
                // On a little-endian host the swap moves the byte into the top 8 bits, so bits 3
                // to 7 counted from the top are its low five bits, the NAL unit type.
                frameType = GetBits((uint)IPAddress.HostToNetworkOrder((int)data[startIndex]), 3, 5);
            } while (frameType != IDRPicture && frameType != NonIDRPicture);
            startIndex++;

            // A slice header will begin at least 1 byte after the nal unit header.
            if ((startIndex + sizeof(uint)) > data.Length) { return false; }
            uint nalUnit = (uint)IPAddress.HostToNetworkOrder(BitConverter.ToInt32(data, startIndex));

            // Skips first_mb_in_slice. Counting k leading zeros ends at the 1 bit, and i then
            // jumps past it and the k suffix bits, so "010" leaves i at 3.
            int i = 0, invertedBits = 0;
            while (i < sizeof(uint) * 8)
            {
                if (GetBit(nalUnit, i) != 0)
                {
                    i += invertedBits + 1;
                    break;
                }

                i++;
                invertedBits++;
            }

            if (i >= sizeof(uint) * 8) { return false; }

            int power = 0;
            while (i < sizeof(uint) * 8)
            {
                if (GetBit(nalUnit, i) != 0)
                {
                    i++;
                    int datum = ((1 << power) - 1) + GetBits(nalUnit, i, power);
                    switch (datum % 5)
                    {
                        case 2: // I_SLICE / I_SLICE_ONLY
                        case 4: // SI_SLICE / SI_SLICE_ONLY
                            return true;
                        default:
                            return false;
                    }
                }

                i++;
                power++;
            }

            return false;
        }

        /// <summary>
        /// Bits are numbered from the most significant bit, so bit 0 is the top bit.
        /// </summary>
        public byte GetBit(uint value, int bitNum)
        {
            return (byte)((value >> ((sizeof(uint) * 8) - bitNum - 1)) & 1);
        }

        public byte GetBits(uint value, int startBit, int length)
        {
            // A shift by 32 leaves a uint unchanged in C#, so a length of 0 needs its own empty mask.
            uint mask = (length == 0) ? 0 : uint.MaxValue >> ((sizeof(uint) * 8) - length);
            // Takes length bits starting at startBit from the top; for example,
            // GetBits(0xB0000000, 0, 4) returns 0xB.
            return (byte)((value >> ((sizeof(uint) * 8) - startBit - length)) & mask);
        }
    }
}
