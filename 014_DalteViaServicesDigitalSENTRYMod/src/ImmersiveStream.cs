namespace DalteViaServices.DigitalSENTRYModel
{
    /// <summary>
    /// Describes a stream attached to a configuration for Immersive Camera View
    /// </summary>
    public class ImmersiveStream
    {
        /// <summary>
        /// CameraId and StreamNumber together identify a stream of one configuration.
        /// </summary>
        public int CameraId { get; set; }
        /// <summary>
        /// A byte, so stream numbers run from 0 to 255.
        /// </summary>
        public byte StreamNumber { get; set; }
        public string RtspURL { get; set; }
    
        public virtual ImmersiveCameraConfiguration ImmersiveCameraConfiguration { get; set; }
    }
}
