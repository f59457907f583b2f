// Stand-in for IMAPI2FS's MsftFileSystemImage, IFsiDirectoryItem and IFileSystemImageResult. The
// result image holds the files' data, each started on a new 2048-byte block, in the order added;
// it builds no ISO9660/Joliet directory structures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace FileBurner.Interop
{
    public interface MsftFileSystemImage
    {
        void ChooseImageDefaults(IDiscRecorder2 discRecorder);
        void ChooseImageDefaultsForMediaType(IMAPI_MEDIA_PHYSICAL_TYPE value);
        FsiFileSystems FileSystemsToCreate { get; set; }
        string VolumeName { get; set; }
        object[] MultisessionInterfaces { get; set; }
        void ImportFileSystem();
        int FreeMediaBlocks { get; }
        IFsiDirectoryItem Root { get; }
        IFileSystemImageResult CreateResultImage();
    }

    public interface IFsiDirectoryItem
    {
        /// <summary>
        /// Adds a file under this directory with its data read from fileData.
        /// </summary>
        void AddFile(string path, IStream fileData);
    }

    public interface IFileSystemImageResult
    {
        IStream ImageStream { get; }
    }

    public class MsftFileSystemImageClass : MsftFileSystemImage
    {
        private readonly FsiDirectoryItem _root = new FsiDirectoryItem();

        public FsiFileSystems FileSystemsToCreate { get; set; }
        public string VolumeName { get; set; }
        public object[] MultisessionInterfaces { get; set; }
        public int FreeMediaBlocks { get; private set; }

        public IFsiDirectoryItem Root
        {
            get { return _root; }
        }

        /// <summary>
        /// Sizes the image for the disc now in the recorder.
        /// </summary>
        public void ChooseImageDefaults(IDiscRecorder2 discRecorder)
        {
            // Only the free space is set here, whereas IMAPI2 also picks FileSystemsToCreate for
            // the media. The caller must set FileSystemsToCreate, since CreateResultImage refuses
            // FsiFileSystemNone.
            FreeMediaBlocks = (int)MsftDiscRecorder2Class.DriveOf(discRecorder).FreeBlocks;
        }

        /// <summary>
        /// Sizes the image for a blank disc of this type (nominal capacities in 2048-byte blocks).
        /// </summary>
        public void ChooseImageDefaultsForMediaType(IMAPI_MEDIA_PHYSICAL_TYPE value)
        {
            switch (value)
            {
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDR:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDRW:
                    FreeMediaBlocks = 359847;
                    break;
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDRAM:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHRW:
                    FreeMediaBlocks = 2295104;
                    break;
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR_DUALLAYER:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR_DUALLAYER:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW_DUALLAYER:
                    FreeMediaBlocks = 4173824;
                    break;
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDR:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDRE:
                    FreeMediaBlocks = 12219392;
                    break;
                default:
                    throw new COMException("No image defaults for media type " + value);
            }
        }

        /// <summary>
        /// Imports the disc's earlier sessions (MultisessionInterfaces from the data writer): the
        /// image then has only the blocks after them.
        /// </summary>
        public void ImportFileSystem()
        {
            if (MultisessionInterfaces == null || MultisessionInterfaces.Length == 0 || !(MultisessionInterfaces[0] is DiscDrive))
            {
                throw new COMException("No multisession interface to import from");
            }
            // Only the free space is taken over here, whereas IMAPI2 also brings the earlier
            // sessions' files into Root, which stays empty in this stub.
            FreeMediaBlocks = (int)((DiscDrive)MultisessionInterfaces[0]).FreeBlocks;
        }

        public IFileSystemImageResult CreateResultImage()
        {
            if (FileSystemsToCreate == FsiFileSystems.FsiFileSystemNone)
            {
                throw new COMException("No file system to create");
            }
            MemoryStream image = new MemoryStream();
            byte[] buffer = new byte[DiscDrive.BlockSize];
            IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                foreach (KeyValuePair<string, IStream> file in _root.Files)
                {
                    int count;
                    do
                    {
                        file.Value.Read(buffer, buffer.Length, read);
                        count = Marshal.ReadInt32(read);
                        image.Write(buffer, 0, count);
                    }
                    while (count > 0);
                    // The next file starts on a new block.
                    image.SetLength((image.Length + DiscDrive.BlockSize - 1) / DiscDrive.BlockSize * DiscDrive.BlockSize);
                    image.Position = image.Length;
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
            if (image.Length / DiscDrive.BlockSize > FreeMediaBlocks)
            {
                throw new COMException("The image is larger than the free space on the media");
            }
            return new FileSystemImageResult(new ImageStream(image.ToArray()));
        }

        private class FsiDirectoryItem : IFsiDirectoryItem
        {
            internal readonly List<KeyValuePair<string, IStream>> Files = new List<KeyValuePair<string, IStream>>();

            public void AddFile(string path, IStream fileData)
            {
                if (Files.Exists(f => string.Equals(f.Key, path, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new COMException("An item named " + path + " already exists");
                }
                Files.Add(new KeyValuePair<string, IStream>(path, fileData));
            }
        }

        private class FileSystemImageResult : IFileSystemImageResult
        {
            internal FileSystemImageResult(IStream imageStream)
            {
                ImageStream = imageStream;
            }

            public IStream ImageStream { get; }
        }
    }
}
