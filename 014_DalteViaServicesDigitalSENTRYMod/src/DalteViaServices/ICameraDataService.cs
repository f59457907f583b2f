using System.Collections.Generic;
using System.Net;
using DSEntities.Models;

namespace DalteViaServices
{
    /// <summary>Camera settings read from a recorder's database.</summary>
    public interface ICameraDataService : IDataService
    {
        /// <summary>
        /// Every per-camera member takes the recorder's camera id.
        /// </summary>
        int GetInputNumber(int cameraId);
        string GetIPAddress(int cameraId);
        string GetCameraDescription(int cameraId);
        double GetAspectRatio(int cameraId);
        NetworkCredential GetCredentials(int cameraId);
        IList<CameraStorageScheduleResult> GetCameraStorageSchedule(CameraStorageScheduleType scheduleType, int cameraId);
        /// <summary>
        /// This member takes no camera id, so it answers for the recorder as a whole.
        /// </summary>
        bool IsMultiStreamSupported();
        bool IsDragonflyCamera(int cameraId);
        bool IsMultiStreamMosaic(int cameraId);
        bool IsMultiStreamImmersive(int cameraId);
        MultiStreamCamera GetMultiStreamCamera(int cameraId);
        IList<MultiStreamCamera> GetMultiStreamCameras();
        IList<MultiStreamCameraStream> GetMultiStreamCameraStreams(int cameraId);
        /// <summary>
        /// This overload takes no id, unlike the one above, which takes a single camera's id.
        /// </summary>
        IList<MultiStreamCameraStream> GetMultiStreamCameraStreams();
    }
}
