/*
 * Capture hardware classes; Unknown is zero and the default, while None is a separate value.
 */
namespace ObraNia.Sources
{
    public enum CaptureHardwareCategory
    {
        Unknown     = 0,
        None        = 1,
        XPress      = 2,
        XPressTX    = 3,
        MP          = 4,
        ECP         = 5,
    }
}
