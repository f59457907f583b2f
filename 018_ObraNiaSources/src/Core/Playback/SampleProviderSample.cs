namespace ObraNia.Sources
{
    using System;
    using System.Runtime.InteropServices;
    using DSGraphSupport;
    using IntegralBaseSampleProvider;

    /// <summary>
    /// One sample read from a sample provider into an unmanaged buffer of its own, with what the
    /// provider told about it. A buffer too small is grown to the size the provider asks for
    /// (written into the buffer's first DWORD) and the sample is read again. A buffer given by the
    /// caller (the graph's own) is written into as it is: it is neither grown nor freed here.
    /// </summary>
    internal class SampleProviderSample : IDisposable
    {
        private IntPtr _buffer;
        private int _bufferSize;
        private bool _ownsBuffer = true;

        public SampleProviderSample(int bufferSize)
        {
            Allocate(Math.Max(bufferSize, sizeof(int)));
        }

        public SampleProviderSample(IntPtr buffer, int bufferSize)
        {
            _buffer = buffer;
            _bufferSize = bufferSize;
            _ownsBuffer = false;
        }

        public SampleProviderSample(int bufferSize, long sampleTime)
            : this(bufferSize)
        {
            SampleTime = sampleTime;
        }

        /// <summary>
        /// Gets the buffer holding the sample.
        /// </summary>
        public IntPtr SampleBuffer
        {
            get { return _buffer; }
        }

        public int SampleBufferSize
        {
            get { return _bufferSize; }
        }

        /// <summary>
        /// Gets or sets the sample time (a UTC file time); the time asked for, then the time read.
        /// </summary>
        public long SampleTime { get; set; }

        /// <summary>
        /// Gets or sets the bytes written; the sample's extra data, once appended, is counted in it.
        /// </summary>
        public int BytesWrittenToSampleBuffer { get; set; }
        public int ExtraDataOffset { get; set; }
        public int MediaTypeChanged { get; private set; }
        public DSGSReturnCodes ReturnCode { get; private set; }

        /// <summary>
        /// Reads sample <paramref name="sampleNumber"/> at <paramref name="sampleTime"/> (or, when
        /// 0, at <see cref="SampleTime"/>); a buffer too small is grown and the read repeated, at
        /// most <paramref name="retries"/> more times after the first regrowth.
        /// </summary>
        public DSGSReturnCodes GetSample(IIntegralSampleProvider2 provider, int sampleNumber, long sampleTime, int retries)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            if (_buffer == IntPtr.Zero)
                throw new ObjectDisposedException(GetType().Name);

            long time = sampleTime != 0 ? sampleTime : SampleTime;
            int attempts = 0;
            while (true)
            {
                long requested = time;
                int written, extraDataOffset, mediaTypeChanged;
                DSGSReturnCodes result = provider.GetSample(sampleNumber, _buffer.ToInt32(), _bufferSize,
                    out written, out extraDataOffset, out mediaTypeChanged, ref requested);

                if (result == DSGSReturnCodes.DSGSBufferTooSmall && _ownsBuffer && attempts++ <= retries)
                {
                    int needed = Marshal.ReadInt32(_buffer);
                    if (needed > _bufferSize)
                    {
                        Allocate(needed);
                        continue;
                    }
                }

                BytesWrittenToSampleBuffer = written;
                ExtraDataOffset = extraDataOffset;
                MediaTypeChanged = mediaTypeChanged;
                SampleTime = requested;
                ReturnCode = result;
                return result;
            }
        }

        /// <summary>
        /// Copies the bytes read into the buffer at <paramref name="destination"/>.
        /// </summary>
        public void CopyBuffer(int destination)
        {
            if (BytesWrittenToSampleBuffer <= 0)
                return;
            byte[] bytes = new byte[BytesWrittenToSampleBuffer];
            Marshal.Copy(_buffer, bytes, 0, bytes.Length);
            Marshal.Copy(bytes, 0, new IntPtr(destination), bytes.Length);
        }

        private void Allocate(int size)
        {
            if (_buffer != IntPtr.Zero)
                Marshal.FreeHGlobal(_buffer);
            _buffer = Marshal.AllocHGlobal(size);
            _bufferSize = size;
        }

        public void Dispose()
        {
            if (_buffer != IntPtr.Zero)
            {
                if (_ownsBuffer)
                    Marshal.FreeHGlobal(_buffer);
                _buffer = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~SampleProviderSample()
        {
            if (_buffer != IntPtr.Zero && _ownsBuffer)
                Marshal.FreeHGlobal(_buffer);
        }
    }
}
