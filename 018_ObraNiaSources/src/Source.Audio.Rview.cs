/*
 * Exposes an RView audio channel as a renderable stream. CreateProvider refuses a second
 * concurrent render of the same channel. On Render, the provider asks the owning RViewSource for a
 * remote audio client and leaves it started at position 0 and paused. On Unrender, it hands the
 * channel back to the source and releases the COM client, and Start and Stop reach the client only
 * while one is held.
 */
using System;
using System.Runtime.InteropServices;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents an audio channel that is a part of the RView native provider.
    /// </summary>
    [Serializable]
    internal sealed class RViewAudioChannel : AudioChannel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObraNia.Sources.RViewAudioChannel"/> class.
        /// </summary>
        internal RViewAudioChannel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObraNia.Sources.RViewAudioChannel"/> class.
        /// </summary>
        internal RViewAudioChannel(RViewSource source, string name, int number)
            : base(source, name, number)
        {
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            // Any existing render info for this channel blocks a new provider, so the channel
            // plays in at most one place.
            if (StreamRenderInfoCollection.Instance.FindAllByStream(this).Count > 0)
                throw new InvalidOperationException("This audio channel can only be rendered once at a time.");

            return new RViewAudioChannelProvider();
        }
    }

    internal sealed class RViewAudioChannelProvider : IInternalStreamPlayer
    {
        private IStreamRenderInfo _info;
        private IntegralAudioRemote.IAudioRemoteClient _remote;


        /// <summary>
        /// Initializes a new instance of the <see cref="ObraNia.Sources.RViewAudioChannelProvider"/> class.
        /// </summary>
        internal RViewAudioChannelProvider()
        {
        }

        void IInternalStreamPlayer.Render(IStreamRenderInfo info)
        {
            var stream = (RViewAudioChannel)info.Stream;
            var source = (RViewSource)stream.Source;
            // The source creates the remote client. Render expects an RViewAudioChannel owned by
            // an RViewSource and fails with an InvalidCastException for other types.
            _remote = source.RenderAudio(stream) as IntegralAudioRemote.IAudioRemoteClient;
            _info = info;
            ((StreamRenderInfo)info).IsRendered = true;

            // Start followed by Pause leaves playback paused until IInternalStreamPlayer.Start is
            // called.
            _remote.Start(0);
            _remote.Pause();
        }

        void IInternalStreamPlayer.Unrender(IStreamRenderInfo info)
        {
            var stream = (RViewAudioChannel)info.Stream;
            var source = (RViewSource)stream.Source;
            source.UnrenderAudio(stream);

            if (_remote != null)
            {
                _remote.Close();
                // Releases every runtime reference to the COM client; clearing the field makes
                // later Start and Stop calls do nothing.
                Marshal.FinalReleaseComObject(_remote);
                _remote = null;
            }
            _info = null;
            ((StreamRenderInfo)info).IsRendered = false;
        }

        void IInternalStreamPlayer.Start()
        {
            if (_remote != null)
            {
                _remote.Start(0);
            }
        }

        void IInternalStreamPlayer.Stop()
        {
            if (_remote != null)
            {
                _remote.Stop();
            }
        }

        /// <summary>
        /// Reports the current UTC clock, not a position read from the audio stream.
        /// </summary>
        System.DateTime IInternalStreamPlayer.AbsolutePosition
        {
            get
            {
                return DateTime.UtcNow;
            }
        }
    }
}
