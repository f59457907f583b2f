
/*
 * Lens commands where each zoom, focus and iris move pairs with a stop command, plus AllOff at
 * zero.
 */
namespace Syraro.Tasks
{
    public enum ZoomIrisFocusCommand
    {
        AllOff,
        ZoomIn,
        ZoomInStop,
        ZoomOut,
        ZoomOutStop,
        FocusNear,
        FocusNearStop,
        FocusFar,
        FocusFarStop,
        IrisOpen,
        IrisOpenStop,
        IrisClose,
        IrisCloseStop,
    }
}
