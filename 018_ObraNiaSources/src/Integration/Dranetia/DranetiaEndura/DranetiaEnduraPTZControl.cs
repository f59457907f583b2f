namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    using System;
    using global::Dranetia.Endura.Services.PositioningControl;
    using global::Dranetia.Endura.Stream;

    /// <summary>
    /// Wraps one DranetiaEnduraPTZConnection; every command returns 0 on success and -1 when the
    /// connection call throws, so callers never see exceptions from here.
    /// </summary>
    internal class DranetiaEnduraPTZControl : IEnduraPTZControl, IPTZControl, IPatternControl, IAuxControl
    {
        public DranetiaEnduraPTZControl(DranetiaEnduraPTZConnection ptzConnection)
        {
            _ptzConnection = ptzConnection;

            // Runs in the constructor so the velocity limits are cached before the first pan or
            // tilt command is scaled against them.
            Init();
        }

        #region IEnduraPTZControl Members

        public int MoveUp(int TiltSpeedPercent)
        {
            return SendPanTiltCommand(CreateVelocity(0, TiltSpeedPercent));
        }

        public int MoveUpRight(int PanSpeedPercent, int TiltSpeedPercent)
        {
            return SendPanTiltCommand(CreateVelocity(PanSpeedPercent, TiltSpeedPercent));
        }

        public int MoveRight(int PanSpeedPercent)
        {
            return SendPanTiltCommand(CreateVelocity(PanSpeedPercent, 0));
        }

        public int MoveDownRight(int PanSpeedPercent, int TiltSpeedPercent)
        {
            // Tilt is positive for up and negative for down; pan is positive for right and
            // negative for left.
            return SendPanTiltCommand(CreateVelocity(PanSpeedPercent, -TiltSpeedPercent));
        }

        public int MoveDown(int TiltSpeedPercent)
        {
            return SendPanTiltCommand(CreateVelocity(0, -TiltSpeedPercent));
        }

        public int MoveDownLeft(int PanSpeedPercent, int TiltSpeedPercent)
        {
            return SendPanTiltCommand(CreateVelocity(-PanSpeedPercent, -TiltSpeedPercent));
        }

        public int MoveLeft(int PanSpeedPercent)
        {
            return SendPanTiltCommand(CreateVelocity(-PanSpeedPercent, 0));
        }

        public int MoveUpLeft(int PanSpeedPercent, int TiltSpeedPercent)
        {
            return SendPanTiltCommand(CreateVelocity(-PanSpeedPercent, TiltSpeedPercent));
        }

        /// <summary>
        /// Stopping is a velocity of zero on both axes, not a separate command.
        /// </summary>
        public int MoveStop()
        {
            return SendPanTiltCommand(CreateVelocity(0, 0));
        }

        public int ZoomIn()
        {
            return SendZoomCommand(Zoom.ZoomIn);
        }

        public int ZoomInStop()
        {
            return SendZoomCommand(Zoom.Stop);
        }

        public int ZoomOut()
        {
            return SendZoomCommand(Zoom.ZoomOut);
        }

        public int ZoomOutStop()
        {
            // Zoom in and zoom out share one stop value, so either stop method halts any zoom in
            // progress.
            return SendZoomCommand(Zoom.Stop);
        }

        public int IrisOpen()
        {
            return SendIrisCommand(Iris.Open);
        }

        public int IrisOpenStop()
        {
            return SendIrisCommand(Iris.Stop);
        }

        public int IrisClose()
        {
            return SendIrisCommand(Iris.Close);
        }

        public int IrisCloseStop()
        {
            return SendIrisCommand(Iris.Stop);
        }

        public int FocusNear()
        {
            return SendFocusCommand(Focus.Near);
        }

        public int FocusNearStop()
        {
            return SendFocusCommand(Focus.Stop);
        }

        public int FocusFar()
        {
            return SendFocusCommand(Focus.Far);
        }

        public int FocusFarStop()
        {
            return SendFocusCommand(Focus.Stop);
        }

        public int PresetCall(int PresetNumber)
        {
            try
            {
                _ptzConnection.CallPreset(PresetNumber);
                return 0;
            }
            catch
            {
                // Any failure of the preset call, whatever its cause, collapses to -1.
                return -1;
            }
        }

        /// <summary>
        /// Not needed for Exacq onvif and dranetia ptz devices, since cameraid and hWnd (monitorid) optional parameters are ignored.
        /// </summary>
        /// <param name="PresetNumber"></param>
        /// <param name="cameraID"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        public int PresetCall(int PresetNumber, int cameraID, int hWnd)
        {
            return -1;
        }

        /// <summary>
        /// Not implemented for Exacq onvif and dranetia ptz devices
        /// </summary>
        /// <param name="PresetNumber"></param>
        /// <returns></returns>
        public int DeletePreset(int PresetNumber)
        {
            try
            {
                return -1;
            }
            catch
            {
                return -1;
            }
        }

        public int PresetSet(int PresetNumber)
        {
            try
            {
                _ptzConnection.SetPreset(PresetNumber);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// PresetSet with parameters is not implemented form onvif and dranetia ptz devices
        /// </summary>
        /// <param name="PresetNumber"></param>
        /// <returns></returns>
        public int PresetSet(int PresetNumber, int pan, int tilt, int zoom, int cameraID)
        {
            return -1;
        }

        public int GetMaxPresetNumber()
        {
            // Fixed at 16; the device is not queried for its preset count.
            return 16;
        }

        /// <summary>
        /// Not used for Exacq onvif and dranetia PTZ devices
        /// </summary>
        /// <param name="pan"></param>
        /// <param name="tilt"></param>
        /// <param name="zoom"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        public int PtzSetAbsolute(int pan, int tilt, int zoom, int hWnd)
        {
            return -1;
        }

        public int SetPattern(int PatternNumber, bool start)
        {
            return SendPtzCommand(connection => connection.SetPattern(PatternNumber, start));
        }

        public int CallPattern(int PatternNumber, bool start)
        {
            return SendPtzCommand(connection => connection.CallPattern(PatternNumber, start));
        }

        public int DeletePattern(int PatternNumber)
        {
            return SendPtzCommand(connection => connection.DeletePattern(PatternNumber));
        }

        public int AuxOn(int AuxNumber)
        {
            return SendPtzCommand(connection => connection.AuxOn(AuxNumber));
        }

        public int AuxOff(int AuxNumber)
        {
            return SendPtzCommand(connection => connection.AuxOff(AuxNumber));
        }

        #endregion

        #region Implementation

        int SendPanTiltCommand(Velocity velocity)
        {
            return SendPtzCommand(connection => connection.SetVelocity(velocity));
        }

        int SendZoomCommand(Zoom zoom)
        {
            return SendPtzCommand(connection => connection.Zoom(zoom));
        }

        int SendFocusCommand(Focus focus)
        {
            return SendPtzCommand(connection => connection.Focus(focus));
        }

        int SendIrisCommand(Iris iris)
        {
            return SendPtzCommand(connection => connection.Iris(iris));
        }

        /// <summary>
        /// Shared wrapper for fire-and-forget commands: the exception is swallowed and only the 0
        /// or -1 result survives.
        /// </summary>
        int SendPtzCommand(Action<DranetiaEnduraPTZConnection> action)
        {
            try
            {
                action(_ptzConnection);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Creation of the velocity class according to the provided X and Y directions
        /// </summary>
        /// <param name="PanSpeed">Pan xyz direction</param>
        /// <param name="TiltSpeed">Tilt xyz direction</param>
        /// <returns>Velocity class</returns>
        Velocity CreateVelocity(int PanSpeed, int TiltSpeed)
        {
            return new Velocity
            {
                rotation = rotation(PanSpeed, TiltSpeed),
                translation = rotation(0, 0) //If left for auto set during initialization, 0 velocity causes PTZ to zoom in and out
            };
        }

        /// <summary>
        /// Creates the Xyz rotation class according to the new velocity limits
        /// </summary>
        /// <param name="x">X rotation speed</param>
        /// <param name="y">Y rotation speed</param>
        /// <returns>Xyz rotation class</returns>
        Xyz rotation(int x, int y)
        {
            // Fallbacks used only when the cache is null or leaves a maximum unspecified; they
            // match the values Init writes when fetching limits fails.
            int xMax = 14000;
            int yMax = 4400;
            // Each axis falls back on its own, so a cache with only yMax specified still uses
            // 14000 for x.
            xMax = (_velocityLimitsCache != null && _velocityLimitsCache.rotation != null && _velocityLimitsCache.rotation.xMaxSpecified) ? _velocityLimitsCache.rotation.xMax.Value : xMax;
            yMax = (_velocityLimitsCache != null && _velocityLimitsCache.rotation != null && _velocityLimitsCache.rotation.yMaxSpecified) ? _velocityLimitsCache.rotation.yMax.Value : yMax;

            return new Xyz
            {
                x = PercentageToVelocity(x, xMax),
                y = PercentageToVelocity(y, yMax),
                xSpecified = true,
                ySpecified = true
            };
        }

        /// <summary>
        /// Productes the velocity for the given percentage and maximum absolute velocity value
        /// </summary>
        /// <param name="percentage">range between -100% and 100%</param>
        /// <param name="max">range between zero and +-maximum velocity possible</param>
        /// <returns></returns>
        int PercentageToVelocity(int percentage, int max)
        {
            if (percentage == 0)
                return percentage;

            // Returns max exactly at 100%; -100% goes through the general path and yields -max.
            if (percentage == 100)
                return max;
            
            // The sign is taken off before scaling so that integer division truncates toward zero
            // the same way for both directions.
            bool negative = percentage < 0;
            percentage = Math.Abs(percentage);
            
            // max * percentage is computed in int, so a very large max or percentage outside
            // -100..100 can overflow; 14000 * 100 is well within range.
            int velocity = max * percentage / 100;

            velocity = negative ? -velocity : velocity;

            return velocity;
        }

        #endregion

        #region IEnduraPTZControl Members

        public EnduraPositionData GetPosition()
        {
            // A failed query yields null through TryEnduraGetCommand, which is passed on as null
            // instead of an exception.
            Velocity position = this.TryEnduraGetCommand(() => _ptzConnection.GetPosition());
            if (position == null)
                return null;
            return position.ToEnduraPositionData();
        }

        public EnduraPositionDataLimits GetPositionLimits()
        {
            AxisLimits positionLimits = this.TryEnduraGetCommand(() => _ptzConnection.GetPositionLimits());
            if (positionLimits == null)
                return null;
            return positionLimits.ToEnduraPositionDataLimits();
        }

        public EnduraPositionData GetVelocity()
        {
            Velocity velocity = this.TryEnduraGetCommand(() => _ptzConnection.GetVelocity());
            if (velocity == null)
                return null;
            return velocity.ToEnduraPositionData();
        }

        /// <summary>
        /// Defaults to refetching; pass false to reuse the cache when one exists. The lock keeps
        /// the refresh and the read of the cache consistent with other callers of this method.
        /// </summary>
        public EnduraPositionDataLimits GetVelocityLimits(bool forceRefresh = true)
        {
            lock (_velocityLimitsCacheLock)
            {
                if (forceRefresh || _velocityLimitsCache == null)
                    _velocityLimitsCache = this.TryEnduraGetCommand(() => _ptzConnection.GetVelocityLimits());
                if (_velocityLimitsCache == null)
                    return null;
                return _velocityLimitsCache.ToEnduraPositionDataLimits();
            }
        }

        public int InitializePosition(EnduraPositionData position)
        {
            return TryEnduraSetCommand(() => _ptzConnection.InitializePosition(position.ToVelocity()));
        }

        public int SetPosition(EnduraPositionData position)
        {
            return TryEnduraSetCommand(() => _ptzConnection.SetPosition(position.ToVelocity()));
        }

        public int SetPositionLimits(EnduraPositionDataLimits limits)
        {
            return TryEnduraSetCommand(() => _ptzConnection.SetPositionLimits(limits.ToAxisLimits()));
        }

        public int SetVelocity(EnduraPositionData velocity)
        {
            return TryEnduraSetCommand(() => _ptzConnection.SetVelocity(velocity.ToVelocity()));
        }

        public int SetVelocityLimits(EnduraPositionDataLimits limits)
        {
            return TryEnduraSetCommand(() => _ptzConnection.SetVelocityLimits(limits.ToVelocityLimits()));
        }

        public int ViewObject(EnduraPositionData position, uint radius)
        {
            return TryEnduraSetCommand(() => _ptzConnection.ViewObject(position.ToVelocity(), radius));
        }

        public int AutoFocus(bool onOff)
        {
            return TryEnduraSetCommand(() => _ptzConnection.AutoFocus(onOff));
        }

        public int AutoIris(bool onOff)
        {
            return TryEnduraSetCommand(() => _ptzConnection.AutoIris(onOff));
        }

        public UInt32 GetMag()
        {
            // On failure this returns 0, which callers cannot tell apart from a real magnification
            // of 0.
            return this.TryEnduraGetCommand(() => _ptzConnection.GetMag());
        }

        public UInt32 GetMaxMag()
        {
            return this.TryEnduraGetCommand(() => _ptzConnection.GetMaxMag());
        }

        public UInt32 GetMaxAOV()
        {
            return this.TryEnduraGetCommand(() => _ptzConnection.GetMaxAOV());
        }

        public UInt32 GetMaxDigitalMag()
        {
            return this.TryEnduraGetCommand(() => _ptzConnection.GetMaxDigitalMag());
        }

        public UInt32 GetMaxOpticalMag()
        {
            return this.TryEnduraGetCommand(() => _ptzConnection.GetMaxOpticalMag());
        }

        public int SetMag(UInt32 magnification)
        {
            return TryEnduraSetCommand(() => _ptzConnection.SetMag(magnification));
        }

        public int SetMaxMag(UInt32 magnification)
        {
            return TryEnduraSetCommand(() => _ptzConnection.SetMaxMag(magnification));
        }

        #endregion
        #region Help

        /// <summary>
        /// Returns default(T) on any exception: null for reference types, 0 for UInt32.
        /// </summary>
        T TryEnduraGetCommand<T>(Func<T> command)
        {
            try
            {
                return command();
            }
            catch { }
            return default(T);
        }

        int TryEnduraSetCommand(Action command)
        {
            try
            {
                command();
                return 0;
            }
            catch { }
            return -1;
        }

        #endregion
        #region Data
        DranetiaEnduraPTZConnection _ptzConnection;
        VelocityLimits _velocityLimitsCache;
        readonly object _velocityLimitsCacheLock = new object();
        #endregion
        #region Internals

        /// <summary>
        /// Inits the maximum speed limit for pan and tilt. 
        /// Only needed by exacq and some edge cases of onvif PTZ devices.
        /// If they are not obtained, teh limit is set to the getter function.
        /// Tehrefore we need the init.
        /// We use the endura default values. If the particular device speed differs, 
        /// then we should get the speed from the device, otherwise its cannot be ignored
        /// </summary>
        private void Init()
        {
            try
            {
                GetVelocityLimits(true);
            }
            catch
            {
                //Set to default values for the endura limits. if a device limit differs, then we need the  device speed properties
                _velocityLimitsCache = new VelocityLimits();
                _velocityLimitsCache.rotation = new Xyzlimits();
                _velocityLimitsCache.rotation.xMax = 14000;
                _velocityLimitsCache.rotation.xMaxSpecified = true;
                _velocityLimitsCache.rotation.yMax = 4400;
                _velocityLimitsCache.rotation.yMaxSpecified = true;
            }
        }
        #endregion
    }
}
