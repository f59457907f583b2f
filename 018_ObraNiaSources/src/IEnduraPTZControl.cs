/*
 * Extended PTZ control that also includes pattern and auxiliary relay control. It gets and sets
 * absolute position and velocity, together with their limits, and it exposes lens operations for
 * focus, iris and magnification. Like the inherited PTZ methods, the setter-style methods return
 * an int status code.
 */
using ObraNia.Sources.Integration.Dranetia.DranetiaEndura;

namespace ObraNia.Sources
{
    public interface IEnduraPTZControl : IPTZControl, IPatternControl, IAuxControl
    {
        //Dranetia Endura methods.
        EnduraPositionData GetPosition();
        EnduraPositionDataLimits GetPositionLimits();
        EnduraPositionData GetVelocity();
        /// <summary>
        /// When forceRefresh is omitted, the call passes true.
        /// </summary>
        EnduraPositionDataLimits GetVelocityLimits(bool forceRefresh = true);
        int InitializePosition(EnduraPositionData position);
        int SetPosition(EnduraPositionData position);
        int SetPositionLimits(EnduraPositionDataLimits limits);
        int SetVelocity(EnduraPositionData velocity);
        int SetVelocityLimits(EnduraPositionDataLimits limits);
        int ViewObject(EnduraPositionData position, uint radius);


        //Lens methods.
        int AutoFocus(bool onOff);
        int AutoIris(bool onOff);
        /// <summary>
        /// Magnification and angle-of-view queries return unsigned values, so none of them can
        /// signal an error with a negative number.
        /// </summary>
        uint GetMag();
        uint GetMaxMag();
        uint GetMaxAOV();
        uint GetMaxDigitalMag();
        uint GetMaxOpticalMag();
        int SetMag(uint magnification);
        int SetMaxMag(uint magnification);

    }
}
