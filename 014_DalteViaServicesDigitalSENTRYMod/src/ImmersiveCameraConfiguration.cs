/*
 * Entity keyed by CameraId that ties a camera assignment to a mode and a set of ImmersiveStream
 * rows.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes the base configuration for Immersive Camera View
    /// </summary>
    public class ImmersiveCameraConfiguration
    {
        /// <summary>
        /// Starts with an empty stream set so streams can be added before the entity is saved.
        /// </summary>
        public ImmersiveCameraConfiguration()
        {
            this.ImmersiveStreams = new HashSet<ImmersiveStream>();
        }
    
        public int CameraId { get; set; }
        public string Mode { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual ICollection<ImmersiveStream> ImmersiveStreams { get; set; }
    }
}
