using System.Linq;
using System.Collections.Generic;

namespace DSEntities.Models
{
    /// <summary>
    /// RViewChild (streams a recorder serves as children of one camera) and MultiStreaming
    /// (concurrent streams of one IP camera) are the modes 018 reads; the camera data service
    /// maps the stored configuration to Immersive or Mosaic only.
    /// </summary>
    public enum MultiStreamMode
    {
        Immersive,
        Mosaic,
        RViewChild,
        MultiStreaming
    }

    #region MultiStreamCamera 
    /// <summary>
    /// Camera with several streams; Clone gives the copy its own stream list.
    /// </summary>
    public class MultiStreamCamera : DsEntity<MultiStreamCamera>
    {
        public int CameraId { get; set; }

        public MultiStreamMode Mode { get; set; }

        public List<MultiStreamCameraStream> StreamsInUse { get; set; }

        protected override MultiStreamCamera Clone(MultiStreamCamera shallow)
        {
            // Throws when StreamsInUse is null.
            shallow.StreamsInUse = StreamsInUse.Select(s => s.Clone()).ToList();
            return shallow;
        }
    }
    #endregion

    #region MultiStreamCameraStream
    /// <summary>
    /// All members are value types or strings, so the shallow copy needs no further work.
    /// </summary>
    public class MultiStreamCameraStream : DsEntity<MultiStreamCameraStream>
    {
        public int CameraId { get; set; }

        public byte StreamNumber { get; set; }

        public string RtspURL { get; set; }

        protected override MultiStreamCameraStream Clone(MultiStreamCameraStream shallow)
        {
            return shallow;
        }
    }
    #endregion MultiStreamCameraStream
}
