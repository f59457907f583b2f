/*
 * One input entry of a multi-view, placed by an OrderNumber and holding an input number and a
 * reference back to its multi-view.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class AnalogOutputMultiViewInput
    {
        public int MultiViewId { get; set; }
        public byte OrderNumber { get; set; }
        public byte InputNumber { get; set; }

        public virtual AnalogOutputMultiView AnalogOutputMultiView { get; set; }
    }
}
