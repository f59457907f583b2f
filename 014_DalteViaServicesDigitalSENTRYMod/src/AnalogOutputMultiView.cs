/*
 * A named multi-view layout for an analog output, with a layout byte, which gathers its input
 * entries in one collection.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System.Collections.Generic;
    
    public class AnalogOutputMultiView
    {
        public AnalogOutputMultiView()
        {
            // The collection starts empty, so callers can add entries without a null check. A
            // HashSet ignores a second add of the same object.
            this.AnalogOutputMultiViewInputs = new HashSet<AnalogOutputMultiViewInput>();
        }
    
        public int MultiViewId { get; set; }
        public int AnalogOutputId { get; set; }
        public byte MultiViewLayout { get; set; }
        public string MultiViewName { get; set; }

        public virtual ICollection<AnalogOutputMultiViewInput> AnalogOutputMultiViewInputs { get; set; }
    }
}
