/*
 * Sends pan, tilt, zoom, focus, iris, preset, pattern and aux commands for one channel of a DX8100
 * system, through DxPTZActCtrl on the system's direct-call handle. Each public method picks a
 * PtzCommands value, usually an action combined with a start or stop flag, and passes it with one
 * argument to SendCommand. SendCommand records the action without those flags as LastCommand. The
 * stopping paths OR the stop flag onto LastCommand, so a stop ends whichever action was sent last.
 */
namespace DXSharp.DX8100
{
    using System;
    using System.Collections.Generic;

    public class DX8100PtzControl : IPtzControl
    {
        public DX8100PtzControl(DX8100System system, int channel)
        {
            System = system;
            // Channel is 1-based; SendCommand converts it for the device.
            Channel = channel;
        }

        public DX8100System System { get; protected set; }

        public int Channel { get; protected set; }

        public PtzCommands LastCommand { get; protected set; }

        public int MaxPanSpeed { get { return 64; } }
        public int MaxTiltSpeed { get { return 64; } }
        public int MaxZoomSpeed { get { return 1; } }
        public int MaxFocusSpeed { get { return 1; } }
        public int MaxIrisSpeed { get { return 1; } }
        public int MaxPresetNumber { get { return 255; } }
        public int MaxPatternNumber { get { return 255; } }

        /// <summary>
        /// Indexed as [pan][tilt]. Index 0 means no motion, 1 means positive (right for pan, top
        /// for tilt) and 2 means negative. For example, pan &gt; 0 with tilt &lt; 0 gives
        /// Commands[1][2], DXPTZ_MOVE_DR, and no motion gives DX_PTZ_ACT_STOP.
        /// </summary>
        protected static readonly List<List<PtzCommands>> Commands = new List<List<PtzCommands>>
        {
            new List<PtzCommands>
            {
                PtzCommands.DX_PTZ_ACT_STOP,
                PtzCommands.DXPTZ_MOVE_TOP,
                PtzCommands.DXPTZ_MOVE_BOTTOM,
            },
            new List<PtzCommands>
            {
                PtzCommands.DXPTZ_MOVE_RIGHT,
                PtzCommands.DXPTZ_MOVE_UR,
                PtzCommands.DXPTZ_MOVE_DR,
            },
            new List<PtzCommands>
            {
                PtzCommands.DXPTZ_MOVE_LEFT,
                PtzCommands.DXPTZ_MOVE_UL,
                PtzCommands.DXPTZ_MOVE_DL,
            },
        };

        protected void SendCommand(PtzCommands command, uint args)
        {
            // The start and stop flags are stripped so a later stop can OR DX_PTZ_ACT_STOP back
            // onto just the action. This happens for every command, including presets, patterns
            // and aux.
            this.LastCommand = command & ~(PtzCommands.DX_PTZ_ACT_START | PtzCommands.DX_PTZ_ACT_STOP);
            this.System.DirectCall(handle =>
            {
                // Channel 1 is sent as 0: the 1-based channel becomes a 0-based byte.
                DX8100Invoke.DxPTZActCtrl(handle, (byte)(this.Channel - 1), (uint)command, args);
            });
        }

        public void PanTilt(int pan, int tilt)
        {
            int p = pan > 0 ? 1 : (pan < 0 ? 2 : 0);
            int t = tilt > 0 ? 1 : (tilt < 0 ? 2 : 0);
            var command = Commands[p][t];
            // With both axes zero, the stop flag is combined with the last action, such as a
            // DXPTZ_MOVE_UR; any movement gets the start flag instead.
            if (command == PtzCommands.DX_PTZ_ACT_STOP)
                command |= this.LastCommand;
            else
                command |= PtzCommands.DX_PTZ_ACT_START;
            // Speed is the sum of both magnitudes, halved for diagonals. Pan 40 with tilt 20 gives
            // 60 / 2 = 30, while pan 40 alone gives 40; integer division drops any remainder.
            uint speed = (uint)(Math.Abs(pan) + Math.Abs(tilt));
            if (p != 0 && t != 0) speed /= 2;
            SendCommand(command, speed);
        }

        public void Zoom(int speed)
        {
            if (speed == 0)
            {
                // Zero speed stops the last action, whatever it was, not only a zoom. Focus and
                // Iris work the same way.
                SendCommand(LastCommand | PtzCommands.DX_PTZ_ACT_STOP, 0);
                return;
            }
            // Only the sign of speed picks the direction; the argument sent is always 0.
            uint command = (uint)PtzCommands.DX_PTZ_ACT_START | (uint)(speed > 0 ? PtzCommands.DXPTZ_ZOOM_IN : PtzCommands.DXPTZ_ZOOM_OUT);
            SendCommand((PtzCommands)command, 0);
        }

        public void Preset(int preset, bool set)
        {
            // The preset number is the argument; set picks storing the preset versus moving to it.
            uint command = (uint)PtzCommands.DX_PTZ_ACT_START | (uint)(set ? PtzCommands.DXPTZ_SET_PRESET : PtzCommands.DXPTZ_GOTO_PRESET);
            SendCommand((PtzCommands)command, (uint)preset);
        }

        public void PatternRecord(int pattern, bool start)
        {
            // Pattern record and run commands are sent without a start or stop flag.
            SendCommand(start ? PtzCommands.DXPTZ_PATTERN_START_POINT : PtzCommands.DXPTZ_PATTERN_STOP_POINT, (uint)pattern);
        }

        public void Pattern(int pattern)
        {
            SendCommand(PtzCommands.DXPTZ_RUN_PATTERN, (uint)pattern);
        }

        public void Aux(int aux, bool on)
        {
            // On pairs the start flag with AUX_ON and off pairs the stop flag with AUX_OFF; the
            // aux number is the argument.
            PtzCommands command = on ? PtzCommands.DX_PTZ_ACT_START | PtzCommands.DXPTZ_AUX_ON : PtzCommands.DX_PTZ_ACT_STOP | PtzCommands.DXPTZ_AUX_OFF;
            SendCommand(command, (uint)aux);
        }

        public void Focus(int speed)
        {
            if (speed == 0)
            {
                SendCommand(LastCommand | PtzCommands.DX_PTZ_ACT_STOP, 0);
                return;
            }
            uint command = (uint)PtzCommands.DX_PTZ_ACT_START | (uint)(speed > 0 ? PtzCommands.DXPTZ_FOCUS_IN : PtzCommands.DXPTZ_FOCUS_OUT);
            SendCommand((PtzCommands)command, 0);
        }

        public void Iris(int speed)
        {
            if (speed == 0)
            {
                SendCommand(LastCommand | PtzCommands.DX_PTZ_ACT_STOP, 0);
                return;
            }
            uint command = (uint)PtzCommands.DX_PTZ_ACT_START | (uint)(speed > 0 ? PtzCommands.DXPTZ_IRIS_OPEN : PtzCommands.DXPTZ_IRIS_CLOSE);
            SendCommand((PtzCommands)command, 0);
        }

        public void Start()
        {
        }
        
        public void Stop()
        {
            // Stops whichever action was sent last.
            SendCommand(LastCommand | PtzCommands.DX_PTZ_ACT_STOP, 0);
        }
    }
}
