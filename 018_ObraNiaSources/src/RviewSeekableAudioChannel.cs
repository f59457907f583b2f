/*
 * Wraps a recorder audio channel for playback of search results; CreateProvider builds an RView
 * search audio provider and binds it to the stored connection value and this channel's Number.
 */
using System;
using Integral.Common.Utility;
using IntegralRVProviders;

namespace ObraNia.Sources
{
    [Serializable]
    sealed class RViewSeekableAudioChannel : SeekableAudioChannel
    {
        /// <summary>
        /// An integer connection value supplied by the creator, not an RViewConnection object.
        /// </summary>
        int _connection;

        internal RViewSeekableAudioChannel(RViewAudioChannel originalChannel, int connection)
            : base(originalChannel)
        {
            _connection = connection;
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            IRVSearchAudioProvider providerInstance = new CRVSearchAudioProviderClass();
            if (providerInstance != null)
            {
                providerInstance.SetStreamInfo(_connection, Number);
                return providerInstance;
            }

            return null;
        }
    }
}
