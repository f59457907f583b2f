// Stand-in for IMAPI2's IDiscRecorder2 / MsftDiscRecorder2: one drive of DiscDrive.Attached.
using System.Runtime.InteropServices;

namespace FileBurner.Interop
{
    public interface IDiscRecorder2
    {
        void InitializeDiscRecorder(string recorderUniqueId);
        string ActiveDiscRecorder { get; }
        string ProductId { get; }
        object[] VolumePathNames { get; }
        void EjectMedia();
    }

    public interface MsftDiscRecorder2 : IDiscRecorder2
    {
    }

    public class MsftDiscRecorder2Class : MsftDiscRecorder2
    {
        internal DiscDrive Drive { get; private set; }

        public void InitializeDiscRecorder(string recorderUniqueId)
        {
            DiscDrive drive = DiscDrive.Attached.Find(d => d.UniqueId == recorderUniqueId);
            if (drive == null)
            {
                throw new COMException("No disc recorder has the id " + recorderUniqueId);
            }
            Drive = drive;
        }

        public string ActiveDiscRecorder
        {
            get { return DriveOf(this).UniqueId; }
        }

        public string ProductId
        {
            get { return DriveOf(this).ProductId; }
        }

        public object[] VolumePathNames
        {
            get { return DriveOf(this).VolumePathNames; }
        }

        public void EjectMedia()
        {
            // This stub only marks the drive as ejected, whereas IMAPI2 opens the drive's tray.
            DriveOf(this).Ejected = true;
        }

        /// <summary>
        /// The drive behind an initialized recorder of this stand-in.
        /// </summary>
        internal static DiscDrive DriveOf(IDiscRecorder2 recorder)
        {
            DiscDrive drive = (recorder as MsftDiscRecorder2Class)?.Drive;
            if (drive == null)
            {
                throw new COMException("The disc recorder is not initialized");
            }
            return drive;
        }
    }
}
