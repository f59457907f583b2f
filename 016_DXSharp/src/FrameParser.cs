/*
 * A base for codec parsers that decide whether a frame's bytes hold a key frame. It also supplies
 * a generic subsequence search that the derived parsers use to find start codes.
 */
using System;

namespace DXSharp
{
    public abstract class FrameParser
    {
        public abstract bool IsKeyFrame(byte[] data);
        
        public int IndexOf<T>(T[] source, T[] find)
        {
            return IndexOf(source, find, 0);
        }

        public int IndexOf<T>(T[] source, T[] find, int startIndex)
        {
            return IndexOf(source, find, startIndex, source.Length);
        }

        /// <summary>
        /// Here length acts as an exclusive end index into source, not a count from startIndex. For
        /// example, source {0,0,0,1,5}, find {0,0,1} and end 5 fail at i=0 and match at i=1, which
        /// is returned. An empty find never matches and gives -1.
        /// </summary>
        public int IndexOf<T>(T[] source, T[] find, int startIndex, int length)
        {
            if (source.Length <= 0) { return -1; }
            if (startIndex >= source.Length) { throw new ArgumentOutOfRangeException(); }
            if (length > source.Length) { throw new ArgumentOutOfRangeException(); }

            Func<T, T, bool> IsEqual = null;
            // The comparison is chosen once from the runtime type of source[0]. A null first
            // element falls through to object.Equals.
            if (source[0] is IEquatable<T>)
            {
                IsEqual = (a, b) => (a as IEquatable<T>).Equals(b);
            }
            else if (source[0] is IComparable<T>)
            {
                IsEqual = (a, b) => (a as IComparable<T>).CompareTo(b) == 0;
            }
            else if (source[0] is IComparable)
            {
                IsEqual = (a, b) => (a as IComparable).CompareTo(b) == 0;
            }
            else
            {
                IsEqual = (a, b) => object.Equals(a, b);
            }

            for (int i = startIndex; i <= length - find.Length; i++)
            {
                for (int j = 0; j < find.Length; j++)
                {
                    if (!IsEqual(source[i + j], find[j]))
                    {
                        break;
                    }

                    if (j == (find.Length - 1))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
    }
}
