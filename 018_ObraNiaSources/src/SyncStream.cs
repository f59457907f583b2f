namespace ObraNia.Sources
{
    /// <summary>
    /// Sign gives the direction: negative looks back, positive looks forward; magnitude 2 means
    /// I-frames only.
    /// </summary>
    internal enum SyncSampleType
    {
        Closest_I = 0,
        Next = 1,
        Previous = -1,
        Next_I = 2,
        Previous_I = -2
    }

    /// <summary>
    /// Requests a DX search sample provider takes as the sample number, besides the plain
    /// previous, closest and next (-1, 0, 1, as in SyncSampleType). They are answered with key
    /// frames only; the sign gives the direction, as above.
    /// </summary>
    internal enum SearchRequestType
    {
        StepForward = 2,
        StepBackward = -2,
        EndNewFile = 3,
        Last = 4
    }

    /// <summary>
    /// Each Getting state has an Unknown counterpart for when the answer is not yet known.
    /// </summary>
    internal enum SyncStreamControlState
    {
        PendingSample = 0,
        Flush = 1,
        GettingClosestIFrame = 2,
        GettingNextIFrame = 3,
        GettingNextFrame = 4,
        UnknownClosestIFrame = 5,
        UnknownNextIFrame = 6,
        UnknownNextFrame = 7,
        Ready = 8,
        End = 9
    }
}
