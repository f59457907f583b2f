// Stand-in for the IStream that IMAPI2FS hands out as a result image: a read-only COM stream over
// the image bytes.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace FileBurner.Interop
{
    internal class ImageStream : IStream
    {
        private const int STG_E_ACCESSDENIED = unchecked((int)0x80030005);
        private const int STG_E_INVALIDFUNCTION = unchecked((int)0x80030001);
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        private readonly Stream _stream;

        internal ImageStream(byte[] image)
        {
            _stream = new MemoryStream(image, false);
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = _stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG { type = 2 /* STGTY_STREAM */, cbSize = _stream.Length };
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            byte[] buffer = new byte[(int)Math.Min(cb, _stream.Length - _stream.Position)];
            int read = _stream.Read(buffer, 0, buffer.Length);
            pstm.Write(buffer, read, pcbWritten);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbRead, read);
            }
        }

        // The image is read-only: writing and resizing are refused as by any read-only stream.
        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            throw new COMException("The image stream is read-only", STG_E_ACCESSDENIED);
        }

        public void SetSize(long libNewSize)
        {
            throw new COMException("The image stream is read-only", STG_E_ACCESSDENIED);
        }

        // A direct (not transacted) stream: commit and revert have nothing to do.
        public void Commit(int grfCommitFlags)
        {
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("Region locking is not supported", STG_E_INVALIDFUNCTION);
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("Region locking is not supported", STG_E_INVALIDFUNCTION);
        }

        public void Clone(out IStream ppstm)
        {
            throw new COMException("Clone is not supported", E_NOTIMPL);
        }
    }
}
