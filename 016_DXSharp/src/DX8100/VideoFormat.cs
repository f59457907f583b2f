namespace DXSharp.DX8100
{
    /// <summary>
    /// FORMAT_YUV422 repeats the value 1. Converting 1 back to a name may therefore return either
    /// alias.
    /// </summary>
    public enum VideoFormat : int
    {
        //raw format
        FORMAT_RGB24 = 0,
        FORMAT_YUV16 = 1,
        FORMAT_DXNATIVE = 2,
        FORMAT_YUV422 = 1, // same as FORMAT_YUV16

        //codec
        FORMAT_DXCODEC_UNI       = 0x80,
        FORMAT_DXCODEC_UNI_MJPEG,
        FORMAT_DXCODEC_UNI_MPEG1,
        FORMAT_DXCODEC_UNI_MPEG2,
        FORMAT_DXCODEC_UNI_MPEG4,
        FORMAT_DXCODEC_UNI_H263,
        FORMAT_DXCODEC_UNI_H264,
        // H.264 profiles and intra-only variants, 0x87 to 0x8B
        FORMAT_DXCODEC_UNI_H264_BASELINE,
        FORMAT_DXCODEC_UNI_H264_MAIN,
        FORMAT_DXCODEC_UNI_H264_IFRAME,
        FORMAT_DXCODEC_UNI_H264_IFRAME_MCI,
        FORMAT_DXCODEC_UNI_H264_IFRAME_MCMD
    }
}
