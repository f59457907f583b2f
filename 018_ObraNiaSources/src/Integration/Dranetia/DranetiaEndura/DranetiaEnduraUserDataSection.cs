/*
 * Parses a decompressed user-data block as a run of records, each made of a big-endian 4-byte type
 * code, a 4-byte payload length and the payload. The constructor walks every record once.
 * Timestamps and security tokens are decoded into fields, motion-detection and drawing data are
 * kept only as a start offset and length into UserDataBuffer, and unrecognised codes are skipped
 * but flagged. Parsing stops when fewer than 8 bytes remain or a record claims more bytes than are
 * left, and when a kind appears more than once the last record wins.
 */
using System;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    class DranetiaEnduraUserDataSection
    {
        /// <summary>
        /// This covers the type and length fields; the loop needs at least this many bytes to start
        /// a record.
        /// </summary>
        private const int SECTION_HEADER_LENGTH = 8;
        /// <summary>
        /// These are the bytes read by ReadVideoTimeStamp: two 4-byte fields and two 2-byte fields.
        /// </summary>
        private const int VIDEO_TIMESTAMP_LENGTH = 12;

        private byte[] _buffer;
        private int _readPosition;

        private bool _timeStampPresent;
        private bool _securityTokenPresent;
        private bool _foundUnknownType;

        private DranetiaEnduraVideoTimestamp _timeStamp;
        private string _securityToken;

        /// <summary>
        /// Stays at -1 and 0 until a motion record is seen; the start is an index into _buffer.
        /// </summary>
        private int _motionDataStartPos = -1;
        private int _motionDataLength = 0;

        private int _drawingPrimitivesStartPos = -1;
        private int _drawingPrimitivesLength = 0;

        /// <summary>
        /// Maps the raw record type to a kind: 650 is a security token, 640 a timestamp, 760 motion
        /// detection and 1460 drawing data; every other code is Unknown.
        /// </summary>
        private static DranetiaEnduraUserDataTypes GetUserDataType(uint rawDataType)
        {
            DranetiaEnduraUserDataTypes type = DranetiaEnduraUserDataTypes.Unknown;
            switch (rawDataType)
            {
                case 650:
                    type = DranetiaEnduraUserDataTypes.SecurityToken;
                    break;
                case 640:
                    type = DranetiaEnduraUserDataTypes.TimeStamp;
                    break;
                case 760:
                    type = DranetiaEnduraUserDataTypes.MotionDetectionData;
                    break;
                case 1460:
                    type = DranetiaEnduraUserDataTypes.DrawingData;
                    break;
            }
            return type;
        }


        public DranetiaEnduraUserDataSection(byte[] buffer)
        {
            _buffer = buffer;

            uint dataType = 0;
            uint dataLength = 0;

            DranetiaEnduraUserDataTypes userDataType = DranetiaEnduraUserDataTypes.Unknown;

            while (_buffer.Length - _readPosition >= SECTION_HEADER_LENGTH)
            {
                // Read the data type.
                _readPosition += DranetiaEnduraUserDataParser.ReadUInt32(_buffer, _readPosition, out dataType);

                // Read the data length.
                _readPosition += DranetiaEnduraUserDataParser.ReadUInt32(_buffer, _readPosition, out dataLength);

                // A record whose length exceeds the remaining bytes ends parsing and is left
                // unread, while earlier records stay parsed. The difference is never negative,
                // because every branch leaves _readPosition at or before the end.
                if (dataLength > (uint)(_buffer.Length - _readPosition))
                {
                    break;
                }

                userDataType = GetUserDataType(dataType);
                switch (userDataType)
                {
                    case DranetiaEnduraUserDataTypes.TimeStamp:
                        {
                            // With fewer than 12 bytes left, jumping to the end stops the loop.
                            // Otherwise exactly 12 bytes are consumed whatever dataLength says,
                            // and the next header is read right after them.
                            if (_buffer.Length - _readPosition < VIDEO_TIMESTAMP_LENGTH)
                            {
                                _readPosition = _buffer.Length;
                                break;
                            }
                            _timeStamp = ReadVideoTimeStamp();
                            _timeStampPresent = true;
                            break;
                        }
                    case DranetiaEnduraUserDataTypes.SecurityToken:
                        {
                            // Convert.ToInt32 cannot overflow here, since dataLength was just
                            // checked against the remaining byte count.
                            _securityToken = ReadSecurityToken(Convert.ToInt32(dataLength));
                            _securityTokenPresent = true;
                            break;
                        }
                    case DranetiaEnduraUserDataTypes.MotionDetectionData:
                        {
                            ReadMotionDetectionData(Convert.ToInt32(dataLength));
                            break;
                        }
                    case DranetiaEnduraUserDataTypes.DrawingData:
                        {
                            ReadDrawingData(Convert.ToInt32(dataLength));
                            break;
                        }
                    case DranetiaEnduraUserDataTypes.Unknown:
                        {
                            _foundUnknownType = true;
                            ReadUnknownData(Convert.ToInt32(dataLength));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns the whole decompressed block; MotionDataStartPos and DrawingPrimitivesStartPos
        /// index into this array.
        /// </summary>
        public byte[] UserDataBuffer
        {
            get
            {
                return _buffer;
            }
        }

        public bool IsTimeStampPresent
        {
            get
            {
                return _timeStampPresent;
            }
        }

        public bool IsSecurityTokenPresent
        {
            get
            {
                return _securityTokenPresent;
            }
        }

        /// <summary>
        /// A zero-length motion record sets the start position but still reports no data.
        /// </summary>
        public bool IsMotionDataPresent
        {
            get
            {
                return (_motionDataLength > 0);
            }
        }

        public bool IsDrawingPrimitiveDataPresent
        {
            get
            {
                return (_drawingPrimitivesLength > 0);
            }
        }

        public bool FoundUnknownType
        {
            get
            {
                return _foundUnknownType;
            }
        }

        public DranetiaEnduraVideoTimestamp TimeStamp
        {
            get
            {
                return _timeStamp;
            }
        }

        public string SecurityToken
        {
            get
            {
                return _securityToken;
            }
        }

        public int MotionDataStartPos
        {
            get
            {
                return _motionDataStartPos;
            }
        }

        public int MotionDataLength
        {
            get
            {
                return _motionDataLength;
            }
        }

        public int DrawingPrimitivesStartPos
        {
            get
            {
                return _drawingPrimitivesStartPos;
            }
        }

        public int DrawingPrimitivesLength
        {
            get
            {
                return _drawingPrimitivesLength;
            }
        }

        /// <summary>
        /// Reads time and microtm as big-endian uint32, then timezone and dstoffset as big-endian
        /// int16, advancing _readPosition by 12. It reads at the current position, which after
        /// construction is wherever the constructor's loop stopped.
        /// </summary>
        public DranetiaEnduraVideoTimestamp ReadVideoTimeStamp()
        {
            uint time = 0;
            uint microtm = 0;
            Int16 timezone = 0;
            Int16 dstoffset = 0;
            _readPosition += DranetiaEnduraUserDataParser.ReadUInt32(_buffer, _readPosition, out time);
            _readPosition += DranetiaEnduraUserDataParser.ReadUInt32(_buffer, _readPosition, out microtm);
            _readPosition += DranetiaEnduraUserDataParser.ReadInt16(_buffer, _readPosition, out timezone);
            _readPosition += DranetiaEnduraUserDataParser.ReadInt16(_buffer, _readPosition, out dstoffset);

            return new DranetiaEnduraVideoTimestamp(time, microtm, timezone, dstoffset);
        }

        /// <summary>
        /// Reads up to length bytes as one char each and advances by the count actually read.
        /// </summary>
        public string ReadSecurityToken(int length)
        {
            // Grab the token.
            string token = null;
            _readPosition += DranetiaEnduraUserDataParser.ReadChars(_buffer, _readPosition, length, out token);

            return token;
        }

        /// <summary>
        /// Records the payload's position and length without copying it, then skips past it.
        /// </summary>
        public void ReadMotionDetectionData(int length)
        {
            _motionDataStartPos = _readPosition;
            _motionDataLength = length;

            _readPosition += length;
        }

        public void ReadDrawingData(int length)
        {
            _drawingPrimitivesStartPos = _readPosition;
            _drawingPrimitivesLength = length;

            _readPosition += length;
        }

        /// <summary>
        /// Skips the payload so that the next record header is read after it.
        /// </summary>
        public void ReadUnknownData(int length)
        {
            _readPosition += length;
        }
    }
}
