/*
 * Maps an output number to an input number, both nullable shorts.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_GetInputsByAnalogOutputForVID_Result
    {
        public Nullable<short> OutputNumber { get; set; }
        public Nullable<short> InputNumber { get; set; }
    }
}
