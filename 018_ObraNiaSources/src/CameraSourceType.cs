namespace ObraNia.Sources
{
    /// <summary>
    /// Values 1-4 must stay equal to the matching detector type values named beside them.
    /// </summary>
    public enum CameraSourceType
    {
        Unknown = 0,
        DX4x00  = 1,    // Corresponds to DetecterLib::DetecterType_DX4x00
        DX8x00  = 2,    // Corresponds to DetecterLib::DetecterType_DX8x00
        Endura  = 3,    // Corresponds to DetecterLib::DetecterType_Endura
        DigitalSentry = 4,  // Corresponds to DetecterLib::DetecterType_DigitalSentry
        File    = 5,
        DeltaX  = 6     // DeltaX recorders
    }
}
