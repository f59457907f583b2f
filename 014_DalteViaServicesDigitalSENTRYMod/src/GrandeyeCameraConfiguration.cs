namespace DalteViaServices.DigitalSENTRYModel
{
    /// <summary>
    /// This table defines local configurations for devices connected to an embedded RetinaServer (Grandeye)
    /// </summary>
    public class GrandeyeCameraConfiguration
    {
        /// <summary>
        /// CameraID links this row one to one with CameraAssignment.
        /// </summary>
        public int CameraID { get; set; }
        public int Orientation { get; set; }
        public int ViewType { get; set; }
        /// <summary>
        /// RenderQuality and RenderInterpolation are plain ints.
        /// </summary>
        public int RenderQuality { get; set; }
        public int RenderInterpolation { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
