using Integral.Common.Utility;

namespace ObraNia.Sources
{
    /// <summary>
    /// Authentication runs in the background and reports through events rather than a return value.
    /// </summary>
    public interface ISampleAuthentication
    {
        /// <summary>
        /// Raised when <see cref="Authenticate"/> is complete
        /// </summary>
        event AuthenticateCompleteEventHandler AuthenticateComplete;

        /// <summary>
        /// Raised when <see cref="Authenticate"/> progress is updated
        /// </summary>
        event AuthenticateProgressEventHandler AuthenticateProgress;

        /// <summary>
        /// Authenicate Samples in a background worker thread
        /// </summary>
        /// <remarks>
        /// <para>Authentication will periodically raise the <see cref="AuthenticateProgress"/> and <see cref="AuthenticateComplete"/>
        /// events.
        /// </para>
        /// </remarks>
        void Authenticate();

        /// <summary>
        /// Partially Pass or Fail authentication based on current progress
        /// </summary>
        void AuthenticateCancel();

        /// <summary>
        /// Gets true if authentication is supported
        /// </summary>
        /// <param name="info">StreamRenderInfo for stream to be authenticated</param>
        /// <returns>True if stream can be authenticated</returns>
        bool IsAuthenticationSupported(IStreamRenderInfo info);

        /// <summary>
        /// Gets the Authentication status of the current stream
        /// </summary>
        /// <param name="info">StreamRenderInfo for stream to be authenticated</param>
        /// <returns>The AuthenticationStatus enum value</returns>

        AuthenticationStatus GetAuthenticationStatus(IStreamRenderInfo info);
    }
}
