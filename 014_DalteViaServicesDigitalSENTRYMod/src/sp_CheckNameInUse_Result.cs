/*
 * Reports whether a camera name is in use and gives an optional camera id, with both values
 * nullable.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_CheckNameInUse_Result
    {
        public Nullable<bool> CameraNameInUse { get; set; }
        public Nullable<int> CameraId { get; set; }
    }
}
