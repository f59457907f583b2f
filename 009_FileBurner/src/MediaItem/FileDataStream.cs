using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace FileBurner.MediaItem
{
    /// <summary>
    /// A read-only COM stream over a file, as the disc image takes a file's data. The file is
    /// opened only for each read, so no handle stays open after the burn (the caller may delete
    /// the file as soon as the burn completes).
    /// </summary>
    internal class FileDataStream : IStream
    {
        private const int STG_E_ACCESSDENIED = unchecked((int)0x80030005);
        private const int STG_E_INVALIDFUNCTION = unchecked((int)0x80030001);
        private const int STATFLAG_NONAME = 1;

        private readonly string _path;
        private long _position;

        internal FileDataStream(string path)
        {
            _path = path;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read;
            // The file is opened for this read only. ReadWrite sharing lets it be read while
            // another process holds it open for writing.
            using (FileStream file = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // A position at or past the end is allowed; the read then returns 0 bytes.
                file.Position = _position;
                read = file.Read(pv, 0, cb);
            }
            // The position advances by the bytes actually read, so a short read near the end
            // leaves it at the end.
            _position += read;
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM seek origins 0, 1 and 2 (set, current, end) have the same values as
            // SeekOrigin Begin, Current and End, so the cast maps them directly.
            switch ((SeekOrigin)dwOrigin)
            {
                case SeekOrigin.Begin:
                    _position = dlibMove;
                    break;
                case SeekOrigin.Current:
                    _position += dlibMove;
                    break;
                case SeekOrigin.End:
                    // For example, a 1000-byte file with dlibMove -10 gives position 990.
                    _position = new FileInfo(_path).Length + dlibMove;
                    break;
                default:
                    throw new COMException("Invalid seek origin", STG_E_INVALIDFUNCTION);
            }
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, _position);
            }
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            FileInfo info = new FileInfo(_path);
            pstatstg = new STATSTG
            {
                type = 2, // STGTY_STREAM
                cbSize = info.Length,
                pwcsName = (grfStatFlag & STATFLAG_NONAME) == 0 ? info.Name : null,
            };
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // The buffer holds the smaller of cb and the bytes left; for example, a 1000-byte file
            // at position 990 with cb 4096 gives 10 bytes. At or past the end it is empty.
            byte[] buffer = new byte[(int)Math.Min(cb, Math.Max(0, new FileInfo(_path).Length - _position))];
            IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                Read(buffer, buffer.Length, read);
                int count = Marshal.ReadInt32(read);
                pstm.Write(buffer, count, pcbWritten);
                if (pcbRead != IntPtr.Zero)
                {
                    // pcbRead is a 64-bit count, unlike the 32-bit count Read writes.
                    Marshal.WriteInt64(pcbRead, count);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
        }

        public void Clone(out IStream ppstm)
        {
            // The clone reads the same file but keeps its own position, so seeking one doesn't
            // move the other.
            ppstm = new FileDataStream(_path) { _position = _position };
        }

        // The file is only read: writing and resizing are refused as by any read-only stream.
        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            throw new COMException("The file stream is read-only", STG_E_ACCESSDENIED);
        }

        public void SetSize(long libNewSize)
        {
            throw new COMException("The file stream is read-only", STG_E_ACCESSDENIED);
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
    }
}
