// Stand-in for IMAPI2's MsftDiscFormat2Erase: blanks the rewritable disc in a DiscDrive.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace FileBurner.Interop
{
    public delegate void DiscFormat2Erase_EventHandler(object sender, int elapsedSeconds, int estimatedTotalSeconds);

    public interface IDiscFormat2Erase
    {
        IDiscRecorder2 Recorder { get; set; }
        bool FullErase { get; set; }
        string ClientName { get; set; }
        void EraseMedia();
    }

    public interface MsftDiscFormat2Erase : IDiscFormat2Erase
    {
        event DiscFormat2Erase_EventHandler Update;
    }

    public class MsftDiscFormat2EraseClass : MsftDiscFormat2Erase
    {
        public IDiscRecorder2 Recorder { get; set; }
        public bool FullErase { get; set; }
        public string ClientName { get; set; }

        public event DiscFormat2Erase_EventHandler Update;

        /// <summary>
        /// Removes every session and reopens the disc; a full erase also overwrites the data.
        /// Update reports the start and the end.
        /// </summary>
        public void EraseMedia()
        {
            if (string.IsNullOrEmpty(ClientName))
            {
                throw new COMException("ClientName is not set");
            }
            DiscDrive drive = MsftDiscRecorder2Class.DriveOf(Recorder);
            if (!drive.IsRewritable)
            {
                throw new COMException("The media in the drive cannot be erased");
            }
            Stopwatch clock = Stopwatch.StartNew();
            Update?.Invoke(this, 0, 1);
            if (FullErase)
            {
                // Overwrites each session's data before it is dropped.
                foreach (byte[] session in drive.Sessions)
                {
                    Array.Clear(session, 0, session.Length);
                }
            }
            drive.Sessions.Clear();
            drive.Closed = false;
            int elapsed = Math.Max(1, (int)Math.Ceiling(clock.Elapsed.TotalSeconds));
            Update?.Invoke(this, elapsed, elapsed);
        }
    }
}
