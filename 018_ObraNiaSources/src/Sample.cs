using System;
using System.Runtime.InteropServices;
using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
    /// <summary>
    /// A cached sample
    /// </summary>
    internal class Sample
    {
        /// <summary>
        /// Timestamp (File Time UTC) of the sample
        /// </summary>
        public long Time { get; set; }

        /// <summary>
        /// Sample attributes
        /// </summary>
        public int Flags { get; set; }

        /// <summary>
        /// Buffer containing data from GetSample
        /// </summary>
        public byte[] Buffer { get; private set; }

        /// <summary>
        /// Value specifying whether this sample is an I Frame (Determined based on the <see cref="Flags"/> value of the sample)
        /// </summary>
        public bool IsIFrame
        {
            get
            {
                return (Flags & 0x03) == 0;
            }
        }

        /// <summary>
        /// Fill the sample with data
        /// </summary>
        /// <param name="sampleProvider">SampleProvider to read from</param>
        /// <param name="sampleNumber">Sample number to retrieve</param>
        /// <param name="ptrSampleBuffer">Pointer to a fixed buffer to write into</param>
        /// <param name="sampleBufferSize">Size of the fixed buffer</param>
        /// <param name="bytesWritten">Actual bytes written from the underlying sample</param>
        /// <param name="extraDataOffset">Offset (in samples) of valid extra data available in the sample (if any)</param>
        /// <param name="mediaTypeChanged">Whether the media type changed before this sample</param>
        /// <param name="referenceTime">Gets the sample from this point in time</param>
        /// <returns>Specifies the return code of the underlying GetSample method</returns>
        public DSGSReturnCodes Fill(IIntegralSampleProvider2 sampleProvider, int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int bytesWritten, out int extraDataOffset, out int mediaTypeChanged, ref long referenceTime)
        {
            // Calls the provider, then caches its outputs and the bytes it wrote. The outputs are
            // cached even when the return code is an error.
            var ptrBuffer = new IntPtr(ptrSampleBuffer);
            var dsgsReturnCode = sampleProvider.GetSample(sampleNumber, ptrSampleBuffer, sampleBufferSize, out bytesWritten, out extraDataOffset, out mediaTypeChanged, ref referenceTime);

            this.BytesWritten = bytesWritten;
            this.ExtraDataOffset = extraDataOffset;
            this.MediaTypeChanged = mediaTypeChanged;

            // The sample takes the time that the provider reported through referenceTime, not the
            // time that was requested.
            this.Time = referenceTime;

            //Copy the bytes into a byte array so we can cache the sample
            this.Buffer = new byte[sampleBufferSize];
            for (int i = 0; i < bytesWritten; i++)
            {
                this.Buffer[i] = Marshal.ReadByte(ptrBuffer, i);
            }

            return dsgsReturnCode;
        }

        /// <summary>
        /// Total bytes written by the underlying sample during initialization
        /// </summary>
        public int BytesWritten { get; private set; }

        /// <summary>
        /// Extra sample data offset
        /// </summary>
        public int ExtraDataOffset { get; private set; }

        /// <summary>
        /// Whether the media type changed since the last sample
        /// </summary>
        public int MediaTypeChanged { get; private set; }

        /// <summary>
        /// Write this sample into the provided buffer
        /// </summary>
        /// <param name="ptrBuffer">Pointer to a buffer to write into</param>
        /// <param name="bytesWritten">Total bytes written</param>
        /// <param name="extraDataOffset">Extra sample data offset</param>
        /// <param name="mediaTypeChanged">Whether the media type changed since the last sample</param>
        public void Write(int ptrBuffer, out int bytesWritten, out int extraDataOffset, out int mediaTypeChanged)
        {
            // Copies BytesWritten bytes, so the destination must hold at least that many.
            var bufferPointer = new IntPtr(ptrBuffer);
            for (int i = 0; i < BytesWritten; i++)
            {
                Marshal.WriteByte(bufferPointer, i, this.Buffer[i]);
            }

            bytesWritten = this.BytesWritten;
            extraDataOffset = this.ExtraDataOffset;
            mediaTypeChanged = this.MediaTypeChanged;
        }
    }

    /// <summary>
    /// Sample event args
    /// </summary>
    internal class SampleEventArgs : EventArgs
    {
        /// <summary>
        /// Sample
        /// </summary>
        public Sample Sample { get; private set; }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="sample">Sample of data</param>
        public SampleEventArgs(Sample sample)
        {
            this.Sample = sample;
        }
    }
}
