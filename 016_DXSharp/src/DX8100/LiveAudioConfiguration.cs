/*
 * Live audio request: one channel and the delegate that receives the audio stream.
 */
using System;

namespace DXSharp.DX8100
{
    public struct LiveAudioConfiguration
    {
        public Int32 Channel;
        public DX8100Invoke.LiveAudioCallback AudioStreamCallback;
    }
}
