namespace DalteViaServices.DigitalSENTRYModel
{
    /// <summary>
    /// This table is associated to IPIX Cameras and used as a relationship to the DisplayManager to dewarp fisheye lens cameras (also known as orb view)
    /// </summary>
    public class IPIXSetup
    {
        /// <summary>
        /// CameraID links this row to one CameraAssignment.
        /// </summary>
        public int CameraID { get; set; }
        /// <summary>
        /// The radius and centre values are ints, along with Rotation, RefTilt and RefPan.
        /// </summary>
        public int RadiusX { get; set; }
        public int RadiusY { get; set; }
        public int CenterX { get; set; }
        public int CenterY { get; set; }
        public int Rotation { get; set; }
        public int RefTilt { get; set; }
        public int RefPan { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
