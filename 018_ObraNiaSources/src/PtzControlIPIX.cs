using System;

using DSGraphSupport;

namespace ObraNia.Sources
{
    /// <summary>
    /// Drives a camera through IIntegralPTZ with one command code per motion; speed arguments are
    /// percentages 0..100.
    /// </summary>
    [Serializable]
    internal class PTZControlIPIX : IPTZControl
    {
        #region PTZ Function Constants

        /// <summary>
        /// These constants are defined in the C++ PTZ Render Filter SDK.
        /// 
        /// Command types
        /// </summary>
        protected const short PTZ_AUX_ON = 0;
        protected const short PTZ_AUX_OFF = 1;
        protected const short PTZ_PREPOS = 2;
        protected const short PTZ_PREPOS_SET = 3;
        protected const short PTZ_VARSPEED = 4;
        protected const short PTZ_PAUSETOUR = 5;

        /// <summary>
        /// Command masks
        /// </summary>
        protected const short PTZ_FUNC_OFF = 0x0;
        protected const short PTZ_FUNC_RIGHT = 0x1;
        protected const short PTZ_FUNC_LEFT = 0x2;
        protected const short PTZ_FUNC_DOWN = 0x4;
        protected const short PTZ_FUNC_DOWNRIGHT = 0x5;
        protected const short PTZ_FUNC_DOWNLEFT = 0x6;
        protected const short PTZ_FUNC_UP = 0x8;
        protected const short PTZ_FUNC_UPLEFT = 0xA;
        protected const short PTZ_FUNC_UPRIGHT = 0x9;
        protected const short PTZ_FUNC_ZOOM_OUT = 0x10;
        protected const short PTZ_FUNC_ZOOM_IN = 0x20;
        protected const short PTZ_FUNC_FOCUS_NEAR = 0x40;
        protected const short PTZ_FUNC_FOCUS_FAR = 0x80;
        protected const short PTZ_FUNC_IRIS_CLOSE = 0x100;
        protected const short PTZ_FUNC_IRIS_OPEN = 0x200;
        #endregion

        protected int mMaxPreset;
        protected DSGraphSupport.IIntegralPTZ mZenvitoPTZ;
        protected int mStreamID;

        #region Constructor
        public PTZControlIPIX(int streamID,
                              DSGraphSupport.IIntegralPTZ zenvitoptz)
            : base()
        {
            this.StreamID = streamID;
            mZenvitoPTZ = zenvitoptz;
            // Presets 1..10 are accepted by the range checks in this class.
            mMaxPreset = 10;   // to save us work with this base class
        }
        #endregion

        #region Internal Properties
        internal int StreamID
        {
            set
            {
                mStreamID = value;
            }
            get
            {
                return mStreamID;
            }
        }
        #endregion

    

        #region IPTZControl Members
        /// <summary>
        /// Pan the camera up
        /// </summary>
        /// <param name="TiltSpeedPercent">Speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveUp(int TiltSpeedPercent)
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_UP, TiltSpeedPercent);

            return nReturn;
        }

        /// <summary>
        /// Pan the camera up right
        /// </summary>
        /// <param name="PanSpeedPercent">Pan speed in percent of highest possible speed.  0-100</param>
        /// <param name="TiltSpeedPercent">Tilt speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveUpRight(int PanSpeedPercent,
                               int TiltSpeedPercent)
        {
            int nReturn;
            // One speed value only, so diagonal moves use the faster of the two axes, e.g. pan 30
            // and tilt 70 sends 70.
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_UPRIGHT, Math.Max(PanSpeedPercent, TiltSpeedPercent)); // don't have control over both :(

            return nReturn;
        }

        /// <summary>
        /// Pan the camera to the right.
        /// </summary>
        /// <param name="PanSpeedPercent">Pan speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveRight(int PanSpeedPercent)
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_RIGHT, PanSpeedPercent);

            return nReturn;
        }

        /// <summary>
        /// Move the camera down to the right.
        /// </summary>
        /// <param name="PanSpeedPercent">Pan speed in percent of highest possible speed.  0-100</param>
        /// <param name="TiltSpeedPercent">Tilt speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveDownRight(int PanSpeedPercent,
                                 int TiltSpeedPercent)
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_DOWNRIGHT, Math.Max(PanSpeedPercent, TiltSpeedPercent)); // don't have control over both :(

            return nReturn;
        }

        /// <summary>
        /// Tilt the camera down
        /// </summary>
        /// <param name="TiltSpeedPercent">Tilt speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveDown(int TiltSpeedPercent)
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_DOWN, TiltSpeedPercent);

            return nReturn;
        }

        /// <summary>
        /// Move the camera down and left
        /// </summary>
        /// <param name="PanSpeedPercent">Pan speed in percent of highest possible speed.  0-100</param>
        /// <param name="TiltSpeedPercent">Tilt speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveDownLeft(int PanSpeedPercent,
                                int TiltSpeedPercent)
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_DOWNLEFT, Math.Max(PanSpeedPercent, TiltSpeedPercent));    // don't have control over both :(

            return nReturn;
        }

        /// <summary>
        /// Pan the camera left
        /// </summary>
        /// <param name="PanSpeedPercent">Pan speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveLeft(int PanSpeedPercent)
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_LEFT, PanSpeedPercent);

            return nReturn;
        }

        /// <summary>
        /// Move the camera up and left.
        /// </summary>
        /// <param name="PanSpeedPercent">Pan speed in percent of highest possible speed.  0-100</param>
        /// <param name="TiltSpeedPercent">Tilt speed in percent of highest possible speed.  0-100</param>
        /// <returns></returns>
        public int MoveUpLeft(int PanSpeedPercent,
                              int TiltSpeedPercent)
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_UPLEFT, Math.Max(PanSpeedPercent, TiltSpeedPercent));    // don't have control over both :(

            return nReturn;
        }

        /// <summary>
        /// Stop all pan/tilt motion
        /// </summary>
        /// <returns></returns>
        public int MoveStop()
        {
            int nReturn;
            // FUNC_OFF with speed 0 is the single stop command; every *Stop method sends this same
            // command.
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_OFF, 0);

            return nReturn;
        }

        /// <summary>
        /// Start the camera zooming in
        /// </summary>
        /// <returns></returns>
        public int ZoomIn()
        {
            int nReturn;
            // Zoom is always sent at full speed 100.
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_ZOOM_IN, 100);
            return nReturn;
        }

        /// <summary>
        /// Stop the camera while it is zooming in.
        /// </summary>
        /// <returns></returns>
        public int ZoomInStop()
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_OFF, 0);

            return nReturn;
        }

        /// <summary>
        /// Start the camera zooming out.
        /// </summary>
        /// <returns></returns>
        public int ZoomOut()
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_ZOOM_OUT, 100);

            return nReturn;
        }

        /// <summary>
        /// Stop the camera while it is zooming out.
        /// </summary>
        /// <returns></returns>
        public int ZoomOutStop()
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_OFF, 0);

            return nReturn;
        }

        /// <summary>
        /// Start the camera aperture opening
        /// </summary>
        /// <returns></returns>
        public int IrisOpen()
        {
            int nReturn;
            // -1 is returned for unsupported commands and for rejected preset numbers.
            nReturn = -1;   // not supported
            return nReturn;
        }

        /// <summary>
        /// Stop the aperture opening.
        /// </summary>
        /// <returns></returns>
        public int IrisOpenStop()
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_OFF, 0);

            return nReturn;
        }

        /// <summary>
        /// Start the camera aperture closing
        /// </summary>
        /// <returns></returns>
        public int IrisClose()
        {
            int nReturn;
            nReturn = -1;   // not supported
            return nReturn;
        }

        /// <summary>
        /// Stop the aperture closing.
        /// </summary>
        /// <returns></returns>
        public int IrisCloseStop()
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_OFF, 0);

            return nReturn;
        }

        /// <summary>
        /// Focus the camera toward near
        /// </summary>
        /// <returns></returns>
        public int FocusNear()
        {
            int nReturn;
            nReturn = -1;   // not supported
            return nReturn;
        }

        /// <summary>
        /// Stop the camera focus
        /// </summary>
        /// <returns></returns>
        public int FocusNearStop()
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_OFF, 0);

            return nReturn;
        }

        /// <summary>
        /// Focus the camera toward far
        /// </summary>
        /// <returns></returns>
        public int FocusFar()
        {
            int nReturn;
            nReturn = -1;   // not supported
            return nReturn;
        }

        /// <summary>
        /// Stop the camera focus.
        /// </summary>
        /// <returns></returns>
        public int FocusFarStop()
        {
            int nReturn;
            nReturn = (int)mZenvitoPTZ.SendPTZCommand(StreamID, PTZ_FUNC_OFF, 0);

            return nReturn;
        }

        /// <summary>
        /// Get the max number of PRESET locations that are defined on this camera.
        /// </summary>
        /// <returns></returns>
        public int GetMaxPresetNumber()
        {
            // Fixed at 10 by the constructor.
            return mMaxPreset;
        }

        /// <summary>
        /// Call the camera preset location
        /// </summary>
        /// <param name="PresetNumber"></param>
        /// <returns></returns>
        public virtual int PresetCall(int PresetNumber)
        {
            // Preset numbers run from 1 up to mMaxPreset; 0 and negatives return -1.
            if (PresetNumber > 0 &&
                mMaxPreset > 0 &&
                PresetNumber <= mMaxPreset)
            {
                // The current pan, tilt and zoom are read and written back, whatever the preset
                // number.
                int pan = mZenvitoPTZ.get_Pan(StreamID);
                int tilt = mZenvitoPTZ.get_Tilt(StreamID);
                int zoom = mZenvitoPTZ.get_Zoom(StreamID);

                // send absolute command to server
                mZenvitoPTZ.set_Pan(StreamID, pan);
                mZenvitoPTZ.set_Tilt(StreamID, tilt);
                mZenvitoPTZ.set_Zoom(StreamID, zoom);

                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Set a PRESET location on the camera
        /// </summary>
        /// <param name="PresetNumber"></param>
        /// <returns></returns>
        public virtual int PresetSet(int PresetNumber)
        {

            if (PresetNumber > 0 &&
                mMaxPreset > 0 &&
                PresetNumber <= mMaxPreset)
            {
                int pan = mZenvitoPTZ.get_Pan(StreamID);
                int tilt = mZenvitoPTZ.get_Tilt(StreamID);
                int zoom = mZenvitoPTZ.get_Zoom(StreamID);             

            }

            return -1;
        }

        /// <summary>
        /// Delete a PRESET location on the camera
        /// </summary>
        /// <param name="PresetNumber"></param>
        /// <returns></returns>
        public virtual int DeletePreset(int PresetNumber)
        {
            int nReturn = -1;   // not supported
            return nReturn;
        }


        /// <summary>
        /// Camera-side overload; this class always answers -1, and the subclasses forward to it on
        /// another control.
        /// </summary>
        public virtual int PresetCall(int PresetNumber, int cameraID, int hWnd)
        {
            return -1;
        }


        public virtual int PresetSet(int PresetNumber, int pan, int tilt,
                                     int zoom, int cameraID)
        {
            return -1;
        }


        /// <summary>
        ///  PtzSetAbsolute:
        /// Moves the PTZ (if enabled) on the camera to the specified coordinates when activated.
        /// </summary>
        /// <param name="pan"></param>
        /// <param name="tilt"></param>
        /// <param name="zoom"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        public virtual int PtzSetAbsolute(int pan, int tilt, 
                                          int zoom, int hWnd)
        {
            return -1;
        }


        #endregion


    }
}
