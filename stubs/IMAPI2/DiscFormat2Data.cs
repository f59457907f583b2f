// Stand-in for IMAPI2's MsftDiscFormat2Data (with IBurnVerification and the Update event's
// IDiscFormat2DataEventArgs): writes an image as a new session on the disc in a DiscDrive.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace FileBurner.Interop
{
    public delegate void DiscFormat2Data_EventHandler(object sender, object progress);

    public interface MsftDiscFormat2Data
    {
        bool IsCurrentMediaSupported(IDiscRecorder2 recorder);
        IDiscRecorder2 Recorder { get; set; }
        IMAPI_MEDIA_PHYSICAL_TYPE CurrentPhysicalMediaType { get; }
        bool MediaHeuristicallyBlank { get; }
        object[] MultisessionInterfaces { get; }
        string ClientName { get; set; }
        bool ForceMediaToBeClosed { get; set; }
        void Write(IStream data);
        event DiscFormat2Data_EventHandler Update;
    }

    public interface IBurnVerification
    {
        IMAPI_BURN_VERIFICATION_LEVEL BurnVerificationLevel { get; set; }
    }

    public interface IDiscFormat2DataEventArgs
    {
        int ElapsedTime { get; }
        int RemainingTime { get; }
        int TotalTime { get; }
        IMAPI_FORMAT2_DATA_WRITE_ACTION CurrentAction { get; }
        int StartLba { get; }
        int SectorCount { get; }
        int LastReadLba { get; }
        int LastWrittenLba { get; }
        int TotalSystemBuffer { get; }
        int UsedSystemBuffer { get; }
        int FreeSystemBuffer { get; }
    }

    public class MsftDiscFormat2DataClass : MsftDiscFormat2Data, IBurnVerification
    {
        /// <summary>
        /// Blocks passed to the drive per write, and so per WRITING_DATA update.
        /// </summary>
        private const int BlocksPerWrite = 32;

        public IDiscRecorder2 Recorder { get; set; }
        public string ClientName { get; set; }
        public bool ForceMediaToBeClosed { get; set; }
        public IMAPI_BURN_VERIFICATION_LEVEL BurnVerificationLevel { get; set; }

        public event DiscFormat2Data_EventHandler Update;

        public bool IsCurrentMediaSupported(IDiscRecorder2 recorder)
        {
            return MsftDiscRecorder2Class.DriveOf(recorder).IsWritable;
        }

        public IMAPI_MEDIA_PHYSICAL_TYPE CurrentPhysicalMediaType
        {
            get
            {
                DiscDrive drive = MsftDiscRecorder2Class.DriveOf(Recorder);
                return drive.HasMedia ? drive.MediaType : IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_UNKNOWN;
            }
        }

        public bool MediaHeuristicallyBlank
        {
            get { return MsftDiscRecorder2Class.DriveOf(Recorder).Sessions.Count == 0; }
        }

        /// <summary>
        /// What a file system image needs to import the disc's earlier sessions: here, the drive.
        /// </summary>
        public object[] MultisessionInterfaces
        {
            get { return new object[] { MsftDiscRecorder2Class.DriveOf(Recorder) }; }
        }

        /// <summary>
        /// Writes the whole stream as a new session, raising Update for each stage and for each
        /// group of blocks written.
        /// </summary>
        public void Write(IStream data)
        {
            // Every COMException thrown in this stub carries only E_FAIL, which
            // COMException(string) gives, whereas IMAPI2 reports its own IMAPI_E_ codes. Code that
            // tests ErrorCode sees other values here.
            if (string.IsNullOrEmpty(ClientName))
            {
                throw new COMException("ClientName is not set");
            }
            DiscDrive drive = MsftDiscRecorder2Class.DriveOf(Recorder);
            Stopwatch clock = Stopwatch.StartNew();
            int startLba = (int)drive.UsedBlocks;

            RaiseUpdate(clock, IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_VALIDATING_MEDIA, startLba, 0, 0, 0, 0);
            if (!drive.IsWritable)
            {
                throw new COMException("The media in the drive cannot be written");
            }

            byte[] session = ReadAll(data);
            int sectorCount = (session.Length + DiscDrive.BlockSize - 1) / DiscDrive.BlockSize;
            if (sectorCount > drive.FreeBlocks)
            {
                throw new COMException("The data does not fit in the free space on the media");
            }

            RaiseUpdate(clock, IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_INITIALIZING_HARDWARE, startLba, sectorCount, 0, 0, 0);
            int bufferBytes = BlocksPerWrite * DiscDrive.BlockSize;
            for (int written = 0; written < sectorCount; )
            {
                int blocks = Math.Min(BlocksPerWrite, sectorCount - written);
                written += blocks;
                int used = blocks * DiscDrive.BlockSize;
                RaiseUpdate(clock, IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA, startLba, sectorCount, startLba + written, bufferBytes, bufferBytes - used);
            }
            drive.Sessions.Add(session);

            RaiseUpdate(clock, IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_FINALIZATION, startLba, sectorCount, startLba + sectorCount, 0, 0);
            if (ForceMediaToBeClosed)
            {
                drive.Closed = true;
            }
            // Verification here only raises the VERIFYING update, whereas IMAPI2 reads the written
            // blocks back at the chosen level.
            if (BurnVerificationLevel != IMAPI_BURN_VERIFICATION_LEVEL.IMAPI_BURN_VERIFICATION_NONE)
            {
                RaiseUpdate(clock, IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_VERIFYING, startLba, sectorCount, startLba + sectorCount, 0, 0);
            }
            RaiseUpdate(clock, IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_COMPLETED, startLba, sectorCount, startLba + sectorCount, 0, 0);
        }

        private static byte[] ReadAll(IStream data)
        {
            MemoryStream all = new MemoryStream();
            byte[] buffer = new byte[DiscDrive.BlockSize];
            IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                int count;
                do
                {
                    data.Read(buffer, buffer.Length, read);
                    count = Marshal.ReadInt32(read);
                    all.Write(buffer, 0, count);
                }
                while (count > 0);
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
            return all.ToArray();
        }

        private void RaiseUpdate(Stopwatch clock, IMAPI_FORMAT2_DATA_WRITE_ACTION action, int startLba, int sectorCount, int lastWrittenLba, int totalBuffer, int freeBuffer)
        {
            if (Update == null)
            {
                return;
            }
            int elapsed = (int)clock.Elapsed.TotalSeconds;
            int done = lastWrittenLba - startLba;
            // The total time is projected from the share of blocks written so far.
            int total = done > 0 ? (int)((long)elapsed * sectorCount / done) : elapsed;
            Update(this, new DataEventArgs
            {
                ElapsedTime = elapsed,
                TotalTime = total,
                RemainingTime = total - elapsed,
                CurrentAction = action,
                StartLba = startLba,
                SectorCount = sectorCount,
                LastReadLba = lastWrittenLba,
                LastWrittenLba = lastWrittenLba,
                TotalSystemBuffer = totalBuffer,
                UsedSystemBuffer = totalBuffer - freeBuffer,
                FreeSystemBuffer = freeBuffer,
            });
        }

        private class DataEventArgs : IDiscFormat2DataEventArgs
        {
            public int ElapsedTime { get; set; }
            public int RemainingTime { get; set; }
            public int TotalTime { get; set; }
            public IMAPI_FORMAT2_DATA_WRITE_ACTION CurrentAction { get; set; }
            public int StartLba { get; set; }
            public int SectorCount { get; set; }
            public int LastReadLba { get; set; }
            public int LastWrittenLba { get; set; }
            public int TotalSystemBuffer { get; set; }
            public int UsedSystemBuffer { get; set; }
            public int FreeSystemBuffer { get; set; }
        }
    }
}
