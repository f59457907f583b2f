/*
 * Names Endura frame and user data types; frame types begin at 32, so 1 to 31 are unnamed.
 */
namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    internal enum DranetiaEnduraFrameType
    {
        Unknown = 0,
        Mpeg4_I = 32,
        Mpeg4_P = 33,
        Mpeg4_B = 34,
        Mpeg4_S = 35,
    }

    internal enum DranetiaEnduraUserDataTypes
    {
        SecurityToken = 1,
        TimeStamp = 2,
        MotionDetectionData = 3,
        DrawingData = 4,
        Unknown = 5,
    }
}
