/*
 * Pulls blocks of user data from a raw buffer. Each block has a big-endian 4-byte ID that must
 * equal 434, a four-character tag of PLCO or PLCS, and a 4-byte length from which 512 is
 * subtracted to get the number of run-length-encoded bytes that follow. GetNextSection
 * decompresses one block and parses it into a DranetiaEnduraUserDataSection. _readPosition
 * persists between calls, so repeated calls walk consecutive blocks, and a rejected header still
 * consumes the bytes read up to that point.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    class DranetiaEnduraUserDataParser
    {
        /// <summary>
        /// GetNextSection returns null without reading when fewer than this many bytes remain.
        /// </summary>
        private const int MIN_DATA_HEADER_LENGTH = 20;
        private const uint USER_DATA_ID = 434;
        private const string EVEREST_ID_GENERAL = "PLCO";
        private const string EVEREST_ID_SECURITY = "PLCS";
        private const int DATA_LENGTH_OFFSET = 512;

        private byte[] _buffer;
        private int _readPosition;

        public int BytesRemaining
        {
            get
            {
                return (_buffer.Length - _readPosition);
            }
        }

        /// <summary>
        /// Keeps a reference to buffer and starts reading at offset 0.
        /// </summary>
        public DranetiaEnduraUserDataParser(byte[] buffer)
        {
            _buffer = buffer;
        }

        public DranetiaEnduraUserDataSection GetNextSection()
        {
            DranetiaEnduraUserDataSection section = null;
            byte[] decompressedBuffer = ValidateAndDecompress();
            if (decompressedBuffer != null)
            {
                section = new DranetiaEnduraUserDataSection(decompressedBuffer);
            }
            return section;
        }

        /// <summary>
        /// Returns null on a short buffer, a wrong ID, a wrong tag or a length below 512. Example:
        /// a length field of 612 gives 100 compressed bytes, capped at the bytes actually left.
        /// </summary>
        private byte[] ValidateAndDecompress()
        {
            byte[] decompressedBuffer = null;

            if (BytesRemaining < MIN_DATA_HEADER_LENGTH)
            {
                return null;
            }

            // Read the data ID
            uint dataId;
            _readPosition += ReadUInt32(_buffer, _readPosition, out dataId);
            if (dataId == USER_DATA_ID)
            {
                string everestId;
                _readPosition += ReadChars(_buffer, _readPosition, 4, out everestId);
                if (everestId == EVEREST_ID_GENERAL || everestId == EVEREST_ID_SECURITY)
                {
                    uint length;
                    _readPosition += ReadUInt32(_buffer, _readPosition, out length);

                    if (length < DATA_LENGTH_OFFSET)
                    {
                        return null;
                    }

                    length -= DATA_LENGTH_OFFSET;

                    decompressedBuffer = RLEDecompress(Convert.ToInt32(Math.Min(length, (uint)BytesRemaining)));
                }
            }

            return decompressedBuffer;
        }

        /// <summary>
        /// A zero byte followed by a count byte expands to count zeros; any other byte is copied.
        /// Input 05 00 03 07 becomes 05 00 00 00 07, and 00 00 produces nothing. length counts
        /// input bytes including count bytes, so a pair straddling the limit is still read whole,
        /// and a zero as the buffer's final byte is copied as one zero.
        /// </summary>
        private byte[] RLEDecompress(int length)
        {
            List<byte> buffer = new List<byte>();

            int bytesProcessed = 0;
            while (bytesProcessed < length && IsMoreData())
            {
                byte b = _buffer[_readPosition++];
                bytesProcessed++;

                if (b == 0 && IsMoreData())
                {
                    byte repeatCount = _buffer[_readPosition++];
                    bytesProcessed++;

                    for (int i = 0; i < repeatCount; i++)
                    {
                        buffer.Add(b);
                    }
                }
                else
                {
                    buffer.Add(b);
                }
            }

            return buffer.ToArray();
        }

        private bool IsMoreData()
        {
            return BytesRemaining > 0;
        }

        // Utility Functions

        public static int ReadUInt32(byte[] buffer, int offset, out uint value)
        {
            // BitConverter reads the bytes in host order and NetworkToHostOrder reorders them, so
            // the four bytes are always read big-endian. It returns 4 as the advance and throws
            // when fewer than 4 bytes remain at offset.
            int readValue = BitConverter.ToInt32(buffer, offset);
            value = (uint)IPAddress.NetworkToHostOrder(readValue);

            return 4;
        }

        public static int ReadInt16(byte[] buffer, int offset, out Int16 value)
        {
            Int16 readValue = BitConverter.ToInt16(buffer, offset);
            value = IPAddress.NetworkToHostOrder(readValue);

            return 2;
        }

        public static int ReadChars(byte[] buffer, int offset, int count, out string value)
        {
            List<char> chars = new List<char>();
            int bytesRead = 0;
            while (bytesRead < count && offset < buffer.Length)
            {
                // Each byte becomes the char with the same code, 0 to 255. The return value may be
                // less than count when the buffer ends first.
                char c = Convert.ToChar(buffer[offset++]);

                bytesRead++;

                chars.Add(c);
            }

            value = new string(chars.ToArray());
            return bytesRead;
        }
    }
}
