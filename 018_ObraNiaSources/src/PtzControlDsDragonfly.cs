/*
 * Adapts PTZControlIPIX so that preset calls, preset stores and absolute moves go to a second
 * IPTZControl, addressed by a camera ID and window handle given at construction. Continuous moves
 * and zoom still use the inherited IIntegralPTZ commands. Preset deletion is always refused.
 */
using System;

using DSGraphSupport;

namespace ObraNia.Sources
{
    [Serializable]
    internal class PtzControlDsDragonfly : PTZControlIPIX
	{
        IPTZControl m_CameraPtzControl;
        int m_cameraID;
        int m_hWnd;

        public PtzControlDsDragonfly(int streamID,
                                     IIntegralPTZ zenvitoptz,
                                     IPTZControl cameraPtzControl, 
                                     int cameraId, 
                                     int hWnd)
            : base(streamID, zenvitoptz)
        {
            m_CameraPtzControl = cameraPtzControl;
            m_cameraID = cameraId;
            m_hWnd = hWnd;

        }

        /// <summary>
        /// Accepts preset numbers 0 through mMaxPreset, which the base sets to 10. So 0 passes
        /// here, though the base PresetCall rejects it, while 11 returns -1, as does a null camera
        /// control.
        /// </summary>
        public override int PresetCall(int PresetNumber)
        {
            if (m_CameraPtzControl != null &&
                PresetNumber >= 0 &&
                mMaxPreset > 0 &&
                PresetNumber <= mMaxPreset)
            {
                return m_CameraPtzControl.PresetCall(PresetNumber, m_cameraID, m_hWnd);
            }

                return -1;
        }
        
         public override int PresetSet(int PresetNumber)
        {
            if(m_CameraPtzControl != null &&
                PresetNumber >= 0 &&
                mMaxPreset > 0 &&
                PresetNumber <= mMaxPreset)
            {
                // The position read for StreamID from IIntegralPTZ is what gets stored under the
                // preset number and camera ID.
                int pan = mZenvitoPTZ.get_Pan(StreamID);
                int tilt = mZenvitoPTZ.get_Tilt(StreamID);
                int zoom = mZenvitoPTZ.get_Zoom(StreamID);

                return m_CameraPtzControl.PresetSet(PresetNumber, pan, tilt, zoom, m_cameraID);
            }

            return -1;
        }

         /// <summary>
         /// Always -1; presets cannot be deleted through this class.
         /// </summary>
         public override int DeletePreset(int PresetNumber)
         {
             return -1;
         }

         /// <summary>
         /// Forwards the caller's window handle, not the one stored at construction.
         /// </summary>
         public override int PtzSetAbsolute(int pan, int tilt,
                                            int zoom,
                                            int windowHandleOfPlayer)
         {
             if (m_CameraPtzControl != null)
             {
                 return m_CameraPtzControl.PtzSetAbsolute(pan, tilt, zoom, windowHandleOfPlayer);
             }

             return -1;
         }
    }
}
