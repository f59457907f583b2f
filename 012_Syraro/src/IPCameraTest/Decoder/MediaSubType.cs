/*
 * Lists the video and audio codec subtypes known to the decoder.
 */
using System.Text;

namespace IPCameraTest.Decoder
{
    public enum MediaSubType
    {
        /// <summary>
        /// Zero, so it is the value of any unset field. The other members number 1 to 17 in order,
        /// so inserting a member renumbers every member after it.
        /// </summary>
        UnknownSubType = 0,
        MediaSubType_3IVX_MPEG4,
        MediaSubType_DX50,
        MediaSubType_MJPG,
        MediaSubType_INTEGRAL_DECODER_H263,
        MediaSubType_INTEGRAL_DECODER_H264,
        MediaSubType_4600XVID,
        MediaSubType_Wavelet,
        MediaSubType_IPEG,
        MediaSubType_DX8100,
        MediaSubType_4100H264,
        MediaSubType_PCMU,
        MediaSubType_PCMA,
        MediaSubType_PCM_S16BE,
        MediaSubType_G721Audio,
        MediaSubType_G723Audio,
        MediaSubType_G726Audio,
        MediaSubType_AACAudio
    }
}
