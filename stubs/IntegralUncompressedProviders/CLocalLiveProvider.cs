// Stands in for CLocalLiveProviderClass / ILocalLiveProvider of the IntegralUncompressedProviders
// COM interop: the native provider that gives the graph uncompressed frames straight from this
// machine's capture card. Neither the card nor the native provider is here, so the stand-in
// reports the source as unavailable and the caller falls back to the compressed provider.
using System;
using DSGraphSupport;

namespace IntegralUncompressedProviders
{
    public interface ILocalLiveProvider
    {
        /// <summary>
        /// Names the local recorder (address, user, password, port), the camera's number and name
        /// and the frame rate; gives 0 when the provider can serve that camera.
        /// </summary>
        int SetStreamInfo(string Address, string Username, string Password, int Port, int CameraNumber, string CameraName, int FrameRate);
    }

    public class CLocalLiveProviderClass : ILocalLiveProvider
    {
        public int SetStreamInfo(string Address, string Username, string Password, int Port, int CameraNumber, string CameraName, int FrameRate)
        {
            if (Address == null)
                throw new ArgumentNullException("Address");

            return (int)DSGSReturnCodes.DSGSProviderSourceUnavailable;
        }
    }
}
