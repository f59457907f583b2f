/*
 * Names a compression type by id and description, and lists the IP cameras and video input device
 * types that use it.
 */
using System.Collections.Generic;
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CompressionType
    {
        public CompressionType()
        {
            // Both sets start empty, so neither collection is null on a new object.
            this.IPCameras = new HashSet<IPCamera>();
            this.VideoInputDeviceTypes = new HashSet<VideoInputDeviceType>();
        }
        public int CompressionTypeId { get; set; }
        public string Description { get; set; }
        
        public virtual ICollection<IPCamera> IPCameras { get; set; }
        public virtual ICollection<VideoInputDeviceType> VideoInputDeviceTypes { get; set; }
    }
}
