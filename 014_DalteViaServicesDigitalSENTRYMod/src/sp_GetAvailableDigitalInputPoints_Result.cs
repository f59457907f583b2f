/*
 * One digital input point with its id, a point number held as text, its device id, its name and a
 * normally-open flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetAvailableDigitalInputPoints_Result
    {
        public int DigitalInputPointId { get; set; }
        public string DigitalInputPointNumber { get; set; }
        public int DigitalInputDeviceId { get; set; }
        public string DigitalInputPointName { get; set; }
        public bool NormallyOpen { get; set; }
    }
}
