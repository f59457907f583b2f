// Stands in for CIntegralFileProvider / IIntegralFileProvider of the IntegralFileProvider COM
// interop: the native reader of XPA archive files, which gives one sample provider per stream of
// a loaded file. The reader itself (the XPA format) is native and not here, so this stand-in
// loads no file: LoadFile reports that the file could not be loaded and the file has no streams.
using System;
using System.IO;

namespace IntegralFileProvider
{
    public enum DSGSReturnCodes
    {
        DSGSR_OK = 0,
        DSGSR_UNSUCCESSFUL = -1
    }

    public enum StreamTypes
    {
        STVideoStream = 0,
        STAudioStream = 1,
        STDataStream = 2
    }

    public interface IIntegralFileProvider
    {
        DSGSReturnCodes LoadFile(string fileName);
        int NumVideoStreams { get; }
        int NumAudioStreams { get; }
        int NumTDStreams { get; }
        void GetSampleProvider(int streamNumber, StreamTypes streamType, out object provider);
        void GetAllTDSamples(int streamNumber, out Array times, out Array ids, out Array isActives, out Array startTimes, out Array endTimes);
    }

    public class CIntegralFileProvider : IIntegralFileProvider
    {
        public DSGSReturnCodes LoadFile(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The archive file does not exist.", fileName);

            // The XPA reader is native; without it no file can be read.
            return DSGSReturnCodes.DSGSR_UNSUCCESSFUL;
        }

        public int NumVideoStreams { get { return 0; } }
        public int NumAudioStreams { get { return 0; } }
        public int NumTDStreams { get { return 0; } }

        public void GetSampleProvider(int streamNumber, StreamTypes streamType, out object provider)
        {
            throw new ArgumentOutOfRangeException("streamNumber", "No file is loaded: the file has no streams.");
        }

        public void GetAllTDSamples(int streamNumber, out Array times, out Array ids, out Array isActives, out Array startTimes, out Array endTimes)
        {
            throw new ArgumentOutOfRangeException("streamNumber", "No file is loaded: the file has no data streams.");
        }
    }
}
