/*
 * Describes one multi-view entry; every field but the name is a byte, so each of those values runs
 * 0 to 255.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_GetMultiViewsForVIDByOutput_Result
    {
        public byte MultiViewLayout { get; set; }
        public string MultiViewName { get; set; }
        public byte OrderNumber { get; set; }
        public byte InputNumber { get; set; }
        public byte AnalogOutputNumber { get; set; }
    }
}
