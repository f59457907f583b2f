/*
 * Deinterlacing choices handed to the codec; each nonzero value is a distinct single bit.
 */
namespace ObraNia.Sources
{
    enum DeinterlaceMode
    {
        DIMode_Off                  = 0,
        DIMode_FieldAverage         = 1,
        DIMode_MotionAdaptive       = 2,
        DIMode_Directional          = 4
    };
}
