namespace ObraNia.Sources
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Integral.Common.Utility;

    /// <summary>
    /// Progress of a sample authentication: samples checked so far and how many were authentic
    /// or corrupt.
    /// </summary>
    public class AuthenticateProgressEventArgs : ProgressChangedEventArgs
    {
        public AuthenticateProgressEventArgs(int numSamples, int numSamplesAuthentic, int numSamplesCorrupt, object userState)
            : base(Percent(numSamples, numSamplesAuthentic + numSamplesCorrupt), userState)
        {
            NumSamples = numSamples;
            NumSamplesAuthentic = numSamplesAuthentic;
            NumSamplesCorrupt = numSamplesCorrupt;
        }

        public int NumSamples { get; private set; }
        public int NumSamplesAuthentic { get; private set; }
        public int NumSamplesCorrupt { get; private set; }

        private static int Percent(int total, int done)
        {
            if (total <= 0)
                return 0;
            return (int)Math.Min(100, (long)done * 100 / total);
        }
    }

    /// <summary>
    /// The end of a sample authentication: how it ended, the streams with corrupt samples and the
    /// streams that could not be authenticated.
    /// </summary>
    public class AuthenticateCompleteEventArgs : EventArgs
    {
        public AuthenticateCompleteEventArgs(AuthenticateResults results, StreamCollection corruptStreams, StreamCollection noAuthenticationStreams)
        {
            AuthenticationResults = results;
            CorruptStreams = corruptStreams ?? new StreamCollection();
            NoAuthenticationStreams = noAuthenticationStreams ?? new StreamCollection();
        }

        public AuthenticateResults AuthenticationResults { get; private set; }
        public StreamCollection CorruptStreams { get; private set; }
        public StreamCollection NoAuthenticationStreams { get; private set; }
    }

    /// <summary>
    /// Progress of a smart search, in percent.
    /// </summary>
    public class SmartSearchProgressEventArgs : EventArgs
    {
        public SmartSearchProgressEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; private set; }

        public int ProgressPercentage
        {
            get { return Progress; }
        }
    }

    /// <summary>
    /// The end of a smart search.
    /// </summary>
    public class SmartSearchCompleteEventArgs : EventArgs
    {
        public SmartSearchCompleteEventArgs(SmartSearchResults result)
        {
            Result = result;
        }

        public SmartSearchResults Result { get; private set; }
    }

    /// <summary>
    /// What a smart search looks for: the rendered stream, the motion mask, the sensitivity and
    /// the least number of changed blocks.
    /// </summary>
    public class SmartSearchInfo
    {
        public SmartSearchInfo(IStreamRenderInfo streamRenderInfo, Mask mask, int sensitivity, int minNumBlocks)
        {
            StreamRenderInfo = streamRenderInfo;
            Mask = mask;
            Sensitivity = sensitivity;
            MinNumBlocks = minNumBlocks;
        }

        public IStreamRenderInfo StreamRenderInfo { get; private set; }
        public Mask Mask { get; private set; }
        public int Sensitivity { get; private set; }
        public int MinNumBlocks { get; private set; }
    }

    /// <summary>
    /// Thrown when a recorder cannot be reached or logged in to; <see cref="ErrorCode"/> holds
    /// the recorder library's return code (0 when there is none).
    /// </summary>
    [Serializable]
    public class RecorderNotConnectedException : Exception
    {
        public RecorderNotConnectedException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        protected RecorderNotConnectedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ErrorCode = info.GetInt32("ErrorCode");
        }

        public int ErrorCode { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", ErrorCode);
        }
    }
}
