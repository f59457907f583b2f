/*
 * Describes a digital input point; its number is a string, beside an int id and a normally-open
 * flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_getDigitalPointData_Result
    {
        public string DigitalInputPointNumber { get; set; }
        public int DigitalInputPointId { get; set; }
        public bool NormallyOpen { get; set; }
    }
}
