/*
 * Row returned after adding an IP camera: its id, which may be null, and its name.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_AddIPCamera_Result
    {
        public Nullable<int> CameraID { get; set; }
        public string cameraname { get; set; }
    }
}
