/*
 * Translates the host's PTZ, aux and pattern calls into calls on the IPtzControl that the
 * streaming system returns for one channel. Directional moves turn percentages into signed device
 * speeds with GetSpeed: positive pan is right, positive tilt is up, and left or down moves negate
 * the percentage. Zoom, iris and focus run at the device's maximum speed, with the sign giving the
 * direction, and their Stop methods send 0. Methods that reach the device return 0 whatever the
 * device does. Overloads with no device mapping return -1 without touching it.
 */
using DXSharp;
using System;

namespace ObraNia.Sources
{
    public class DXPtzControlBase : IPTZControl, IAuxControl, IPatternControl
    {
        public DXPtzControlBase(StreamingSystemBase system, IChannel channel)
        {
            // The control is fetched once, by channel number, so the instance stays bound to that
            // channel.
            this.PtzControl = system.GetPtzControl(channel.ChannelNumber);
        }

        protected IPtzControl PtzControl { get; set; }

        /// <summary>
        /// Rounds away from zero: 50% of 7 gives 4, and -50% of 7 gives -4.
        /// </summary>
        protected int GetSpeed(int maxSpeed, int percentage)
        {
            // The percentage is not clamped: 150% of 7 gives 10.5, then 11, and 0% gives 0.
            // Rounding up means 10% of 63 (6.3) becomes 7, so any non-zero percentage moves at
            // speed 1 or more.
            float speed = maxSpeed * (percentage/100f);
            return Math.Sign(speed) * (int)Math.Ceiling(Math.Abs(speed));
        }
        
        public int MoveUp(int TiltSpeedPercent)
        {
            // Pan stays 0; a positive tilt speed means up.
            this.PtzControl.PanTilt(0, GetSpeed(this.PtzControl.MaxTiltSpeed, TiltSpeedPercent));
            return 0;
        }

        public int MoveUpRight(int PanSpeedPercent, int TiltSpeedPercent)
        {
            this.PtzControl.PanTilt(GetSpeed(this.PtzControl.MaxPanSpeed, PanSpeedPercent), GetSpeed(this.PtzControl.MaxTiltSpeed, TiltSpeedPercent));

            return 0;
        }

        public int MoveRight(int PanSpeedPercent)
        {
            this.PtzControl.PanTilt(GetSpeed(this.PtzControl.MaxPanSpeed, PanSpeedPercent), 0);
            return 0;
        }

        public int MoveDownRight(int PanSpeedPercent, int TiltSpeedPercent)
        {
            // Down-right keeps pan positive and negates tilt, and the other diagonals follow the
            // same sign rules.
            this.PtzControl.PanTilt(GetSpeed(this.PtzControl.MaxPanSpeed, PanSpeedPercent), GetSpeed(this.PtzControl.MaxTiltSpeed, -TiltSpeedPercent));
            return 0;
        }

        public int MoveDown(int TiltSpeedPercent)
        {
            this.PtzControl.PanTilt(0, GetSpeed(this.PtzControl.MaxTiltSpeed, -TiltSpeedPercent));
            return 0;
        }

        public int MoveDownLeft(int PanSpeedPercent, int TiltSpeedPercent)
        {
            this.PtzControl.PanTilt(GetSpeed(this.PtzControl.MaxPanSpeed, -PanSpeedPercent), GetSpeed(this.PtzControl.MaxTiltSpeed, -TiltSpeedPercent));
            return 0;
        }

        public int MoveLeft(int PanSpeedPercent)
        {
            this.PtzControl.PanTilt(GetSpeed(this.PtzControl.MaxPanSpeed, -PanSpeedPercent), 0);
            return 0;
        }

        public int MoveUpLeft(int PanSpeedPercent, int TiltSpeedPercent)
        {
            this.PtzControl.PanTilt(GetSpeed(this.PtzControl.MaxPanSpeed, -PanSpeedPercent), GetSpeed(this.PtzControl.MaxTiltSpeed, TiltSpeedPercent));
            return 0;
        }

        public int MoveStop()
        {
            // Zero on both axes halts pan and tilt; CallPattern uses the same call to stop a
            // pattern.
            this.PtzControl.PanTilt(0,0);
            return 0;
        }

        public int ZoomIn()
        {
            // The positive maximum zooms in and the negated maximum zooms out; ZoomInStop and
            // ZoomOutStop both send 0.
            this.PtzControl.Zoom(this.PtzControl.MaxZoomSpeed);
            return 0;
        }

        public int ZoomInStop()
        {
            this.PtzControl.Zoom(0);
            return 0;
        }

        public int ZoomOut()
        {
            this.PtzControl.Zoom(-this.PtzControl.MaxZoomSpeed);
            return 0;
        }

        public int ZoomOutStop()
        {
            this.PtzControl.Zoom(0);
            return 0;
        }

        public int IrisOpen()
        {
            // A positive maximum opens the iris and a negative one closes it.
            this.PtzControl.Iris(this.PtzControl.MaxIrisSpeed);
            return 0;
        }

        public int IrisOpenStop()
        {
            this.PtzControl.Iris(0);
            return 0;
        }

        public int IrisClose()
        {
            this.PtzControl.Iris(-this.PtzControl.MaxIrisSpeed);
            return 0;
        }

        public int IrisCloseStop()
        {
            this.PtzControl.Iris(0);
            return 0;
        }

        public int FocusNear()
        {
            // Focus near uses the positive maximum, and focus far uses the negated one.
            this.PtzControl.Focus(this.PtzControl.MaxFocusSpeed);
            return 0;
        }

        public int FocusNearStop()
        {
            this.PtzControl.Focus(0);
            return 0;
        }

        public int FocusFar()
        {
            this.PtzControl.Focus(-this.PtzControl.MaxFocusSpeed);
            return 0;
        }

        public int FocusFarStop()
        {
            this.PtzControl.Focus(0);
            return 0;
        }

        public int PresetCall(int PresetNumber)
        {
            // The flag passed to Preset selects the action: false recalls the preset, and true
            // (PresetSet) stores the current position.
            this.PtzControl.Preset(PresetNumber, false);
            return 0;
        }

        public int PresetCall(int PresetNumber, int cameraID, int hWnd)
        {
            // Returns -1 with no device call.
            return -1;
        }

        public int PresetSet(int PresetNumber)
        {
            this.PtzControl.Preset(PresetNumber, true);
            return 0;
        }

        public int DeletePreset(int PresetNumber)
        {
            return -1;
        }

        public int PresetSet(int PresetNumber, int pan, int tilt, int zoom, int cameraID)
        {
            return -1;
        }

        public virtual int GetMaxPresetNumber()
        {
            // Virtual so a device class can report another limit; the base passes the device's
            // value through.
            return this.PtzControl.MaxPresetNumber;
        }

        public int PtzSetAbsolute(int pan, int tilt, int zoom, int hWnd)
        {
            return -1;
        }

        public int AuxOn(int AuxNumber)
        {
            // The aux number is passed unchanged; true switches it on and false switches it off.
            this.PtzControl.Aux(AuxNumber, true);
            return 0;
        }

        public int AuxOff(int AuxNumber)
        {
            this.PtzControl.Aux(AuxNumber, false);
            return 0;
        }

        public int SetPattern(int PatternNumber, bool start)
        {
            // start true begins recording the pattern, and false ends recording.
            this.PtzControl.PatternRecord(PatternNumber, start);
            return 0;
        }

        public int CallPattern(int PatternNumber, bool start)
        {
            if (start)
            {
                this.PtzControl.Pattern(PatternNumber);
            }
            else
            {
                // Stopping is done by halting pan and tilt, so PatternNumber is not used on this
                // path.
                this.PtzControl.PanTilt(0, 0);
            }

            return 0;
        }

        public int DeletePattern(int PatternNumber)
        {
            // Starts a recording for the number and ends it at once; no separate delete call is
            // made.
            this.PtzControl.PatternRecord(PatternNumber, true);
            this.PtzControl.PatternRecord(PatternNumber, false);
            return 0;
        }
    }
}
