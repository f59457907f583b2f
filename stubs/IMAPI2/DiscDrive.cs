// Stand-in for the optical drives (and the disc in each) that IMAPI2 reaches on a Windows machine.
// No drive is attached unless a caller adds one to DiscDrive.Attached.
using System.Collections.Generic;

namespace FileBurner.Interop
{
    /// <summary>
    /// One drive with the disc in its tray. MediaType IMAPI_MEDIA_TYPE_UNKNOWN means no disc. A
    /// disc holds CapacityBlocks blocks of 2048 bytes; each session written takes whole blocks.
    /// </summary>
    public class DiscDrive
    {
        public const int BlockSize = 2048;

        /// <summary>
        /// The drives the disc master enumerates.
        /// </summary>
        public static readonly List<DiscDrive> Attached = new List<DiscDrive>();

        public DiscDrive(string uniqueId, string productId, string volumePathName, IMAPI_MEDIA_PHYSICAL_TYPE mediaType, long capacityBlocks)
        {
            UniqueId = uniqueId;
            ProductId = productId;
            VolumePathNames = new object[] { volumePathName };
            MediaType = mediaType;
            CapacityBlocks = capacityBlocks;
            Sessions = new List<byte[]>();
        }

        public string UniqueId { get; }
        public string ProductId { get; }
        public object[] VolumePathNames { get; }
        public IMAPI_MEDIA_PHYSICAL_TYPE MediaType { get; set; }
        public long CapacityBlocks { get; set; }

        /// <summary>
        /// The data of each session on the disc, oldest first.
        /// </summary>
        public List<byte[]> Sessions { get; }

        /// <summary>
        /// Set when a write closes the disc: no further session can be added.
        /// </summary>
        public bool Closed { get; set; }

        /// <summary>
        /// Set by EjectMedia: the disc is out of the drive until this is cleared.
        /// </summary>
        public bool Ejected { get; set; }

        internal long UsedBlocks
        {
            get
            {
                long blocks = 0;
                foreach (byte[] session in Sessions)
                {
                    blocks += (session.Length + BlockSize - 1) / BlockSize;
                }
                return blocks;
            }
        }

        internal long FreeBlocks
        {
            get { return CapacityBlocks - UsedBlocks; }
        }

        internal bool HasMedia
        {
            get { return !Ejected && MediaType != IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_UNKNOWN; }
        }

        /// <summary>
        /// A disc the data writer can add a session to: recordable or rewritable, present and not
        /// closed.
        /// </summary>
        internal bool IsWritable
        {
            get
            {
                if (!HasMedia || Closed)
                {
                    return false;
                }
                switch (MediaType)
                {
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDROM:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDROM:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDROM:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDROM:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// A disc the erase object can blank.
        /// </summary>
        internal bool IsRewritable
        {
            get
            {
                if (!HasMedia)
                {
                    return false;
                }
                switch (MediaType)
                {
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDRW:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDRAM:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHRW:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW_DUALLAYER:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDRAM:
                    case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDRE:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}
