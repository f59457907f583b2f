/*
 * Scans a byte buffer of consecutive drawing primitives and builds an object for the first record
 * of type TRACK, exposing its object id, the midpoint of its two vertices and a color looked up
 * from a one-byte index. FindTrack is the only way to create an instance. It reads each record's
 * type byte, hands a TRACK record to the private constructor at the record's start, and skips
 * every record by its type-specific layout to reach the next one. Multi-byte coordinates are read
 * high byte first.
 */
using System;
using System.Drawing;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    class DranetiaEnduraTrackPrimitive
    {
        /// <summary>
        /// Values are the one-byte type codes found at the start of each record, with TRACK as 7.
        /// FindTrack stops scanning on NONE (0) or on any code at or above TYPES_COUNT (10).
        /// </summary>
        private enum PRIMITIVE_TYPE
        {
            NONE = 0,
            LINE,
            POLYGON,
            POLYGON_FILLED,
            ELLIPSE,
            ELLIPSE_FILLED,
            TEXT,
            TRACK,
            ARROW,
            TRACK_LINE,
            TYPES_COUNT
        }

        /// <summary>
        /// The color byte's value is a position in this enum; _GetColor maps values 0 to 15 and
        /// sends any other byte to its default branch.
        /// </summary>
        private enum PRIMITIVE_COLOR
        {
            RED = 0,
            BLUE,
            LIME,
            FUCHSIA,
            YELLOW,
            AQUA,
            GREEN,
            MAROON,
            NAVY,
            OLIVE,
            PURPLE,
            GRAY,
            TEAL,
            BLACK,
            WHITE,
            SILVER
        }

        /// <summary>
        /// FindTrack reads another record only while strictly more than this many bytes lie between
        /// offset and the end.
        /// </summary>
        private const byte MIN_PRIMITIVE_LENGTH = 8;
        private const byte EXPECTED_VERTEX_COUNT = 2;
        private const int VERTEX_SIZE = 4;
        /// <summary>
        /// These are the bytes the constructor consumes: type, id and vertex count (3), two
        /// vertices of 4 bytes each (8) and one color byte, 12 in all. FindTrack checks this count
        /// before constructing, so the constructor's reads stay inside the scanned range.
        /// </summary>
        private const int TRACK_PRIMITIVE_LENGTH = 3 + EXPECTED_VERTEX_COUNT * VERTEX_SIZE + 1;

        /// <summary>
        /// Starts at -1, but the constructor always overwrites it with the id byte, so instances
        /// returned by FindTrack hold a value from 0 to 255.
        /// </summary>
        private int _objectId = -1;
        private Point _centerPt = new Point();
        private Color _color = new Color();

        public int ObjectId
        {
            get
            {
                return _objectId;
            }
        }

        public Point CenterPoint
        {
            get
            {
                return _centerPt;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
        }

        /// <summary>
        /// Expects offset at the record's type byte and throws unless that byte is TRACK and the
        /// vertex count is exactly 2. FindTrack only calls it when at least 12 bytes are left.
        /// </summary>
        private DranetiaEnduraTrackPrimitive(byte[] userData, int offset)
        {
            if (userData[offset++] != (int)PRIMITIVE_TYPE.TRACK)
            {
                throw new Exception("Wrong primitive type!");
            }

            _objectId = userData[offset++];

            int vertexCount = userData[offset++];
            if (vertexCount != EXPECTED_VERTEX_COUNT)
            {
                throw new Exception("Unexpected vertex count in TRACK primitive!");
            }

            // Each coordinate is two bytes, high byte first, so the bytes 0x01, 0x2C give 300.
            int xLeft = userData[offset++] << 8 | userData[offset++];
            int yLeft = userData[offset++] << 8 | userData[offset++];

            int xRight = userData[offset++] << 8 | userData[offset++];
            int yRight = userData[offset++] << 8 | userData[offset++];

            // The midpoint is half the difference plus the left value, using integer division:
            // xLeft 100 and xRight 301 give 100 + 100 = 200. Both inputs are at most 65535, so the
            // result fits the ushort cast.
            _centerPt.X = (ushort)(((xRight - xLeft) / 2) + xLeft);
            _centerPt.Y = (ushort)(((yRight - yLeft) / 2) + yLeft);

            // The byte after the vertices is taken as the color index; FindTrack's skip logic
            // counts that same byte as the width.
            _color = _GetColor(userData[offset++]);
        }

        /// <summary>
        /// Returns the offset just past the first TRACK record and sets primitive, or returns -1
        /// with primitive null. The scan stops without a result at a zero or unknown type byte, a
        /// negative offset, 8 or fewer bytes left, a TRACK record shorter than 12 bytes, or a TEXT
        /// record with no length byte. length is clamped to the array size.
        /// </summary>
        public static int FindTrack(byte[] userData, int offset, int length,
                                    out DranetiaEnduraTrackPrimitive primitive)
        {
            primitive = null;
            int end = Math.Min(length, userData.Length);
            // The loop ends right after the first TRACK record has been skipped, because primitive
            // is then non-null.
            while (primitive == null && offset >= 0 && end - offset > MIN_PRIMITIVE_LENGTH)
            {
                // From here on offset points past the type byte, which is why the TRACK checks
                // below use offset - 1.
                PRIMITIVE_TYPE primitiveType = (PRIMITIVE_TYPE)userData[offset++];
                if (primitiveType == PRIMITIVE_TYPE.NONE || primitiveType >= PRIMITIVE_TYPE.TYPES_COUNT)
                {
                    break;
                }

                if (primitiveType == PRIMITIVE_TYPE.TRACK)
                {
                    if (end - (offset - 1) < TRACK_PRIMITIVE_LENGTH)
                    {
                        break;
                    }
                    primitive = new DranetiaEnduraTrackPrimitive(userData, offset - 1);
                }

                // Every type shares the layout type, id, vertex count, 4 bytes per vertex, then
                // width; the branches below add each type's extra bytes. A TRACK record with 2
                // vertices therefore spans 13 bytes, so a track found at offset 0 returns 13.
                offset++; // primitive id

                int vertexcount = userData[offset++];
                offset += (vertexcount * VERTEX_SIZE);

                offset++; // width

                if (primitiveType == PRIMITIVE_TYPE.POLYGON_FILLED ||
                    primitiveType == PRIMITIVE_TYPE.ELLIPSE_FILLED)
                {
                    offset++; // fill width
                }
                else if (primitiveType == PRIMITIVE_TYPE.ARROW)
                {
                    offset++; // head width
                }
                else if (primitiveType == PRIMITIVE_TYPE.TEXT)
                {
                    if (offset >= end)
                    {
                        break;
                    }
                    // A TEXT record carries a length byte followed by that many bytes of text.
                    int textLength = userData[offset++];
                    offset += textLength;
                }
                else if (primitiveType == PRIMITIVE_TYPE.TRACK)
                {
                    offset++; // nudge
                }
            }

            if (primitive != null)
            {
                return offset;
            }

            return -1;
        }

        /// <summary>
        /// Maps the color index to an RGB color; any value outside 0 to 15 yields the same red as
        /// RED.
        /// </summary>
        private Color _GetColor(byte color)
        {
            switch ((PRIMITIVE_COLOR)color)
            {
                case PRIMITIVE_COLOR.RED:
                    {
                        return Color.FromArgb(255, 0, 0);
                    }
                case PRIMITIVE_COLOR.BLUE:
                    {
                        return Color.FromArgb(0, 0, 255);
                    }
                case PRIMITIVE_COLOR.LIME:
                    {
                        return Color.FromArgb(0, 255, 0);
                    }
                case PRIMITIVE_COLOR.FUCHSIA:
                    {
                        return Color.FromArgb(255, 0, 255);
                    }
                case PRIMITIVE_COLOR.YELLOW:
                    {
                        return Color.FromArgb(255, 135, 55);
                    }
                case PRIMITIVE_COLOR.AQUA:
                    {
                        return Color.FromArgb(0, 255, 255);
                    }
                case PRIMITIVE_COLOR.GREEN:
                    {
                        return Color.FromArgb(0, 128, 0);
                    }
                case PRIMITIVE_COLOR.MAROON:
                    {
                        return Color.FromArgb(128, 0, 0);
                    }
                case PRIMITIVE_COLOR.NAVY:
                    {
                        return Color.FromArgb(0, 0, 128);
                    }
                case PRIMITIVE_COLOR.OLIVE:
                    {
                        return Color.FromArgb(128, 128, 0);
                    }
                case PRIMITIVE_COLOR.PURPLE:
                    {
                        return Color.FromArgb(128, 0, 128);
                    }
                case PRIMITIVE_COLOR.GRAY:
                    {
                        return Color.FromArgb(128, 128, 128);
                    }
                case PRIMITIVE_COLOR.TEAL:
                    {
                        return Color.FromArgb(0, 128, 128);
                    }
                case PRIMITIVE_COLOR.BLACK:
                    {
                        return Color.FromArgb(0, 0, 0);
                    }
                case PRIMITIVE_COLOR.WHITE:
                    {
                        return Color.FromArgb(255, 255, 255);
                    }
                case PRIMITIVE_COLOR.SILVER:
                    {
                        return Color.FromArgb(192, 192, 192);
                    }
                default:
                    {
                        return Color.FromArgb(255, 0, 0);
                    }
            }
        }
    }
}
