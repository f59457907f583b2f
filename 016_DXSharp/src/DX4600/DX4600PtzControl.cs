/*
 * Drives the pan, tilt, zoom, focus and iris of one camera channel by sending PTZControl commands
 * through the owning system. Every command passes through SendCommand, which records the last
 * command that is not a speed change. After sending a direction, PanTilt starts a background
 * thread that resends it every 500 ms until that record changes or the thread is told to stop. A
 * speed change is sent as its own PTZ_SPEED command, and only when the value differs from the last
 * one sent.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DXSharp.DX4600
{
    public class DX4600PtzControl : IPtzControl
    {
        /// <summary>
        /// Indexed [pan][tilt], where index 0 means no motion, 1 means right or up and 2 means left
        /// or down. [0][0] is PTZ_STOP.
        /// </summary>
        protected static readonly List<List<PTZCommand>> Commands = new List<List<PTZCommand>>()
        {
            new List<PTZCommand>() { PTZCommand.PTZ_STOP, PTZCommand.PTZ_UP, PTZCommand.PTZ_DOWN },
            new List<PTZCommand>() { PTZCommand.PTZ_RIGHT, PTZCommand.PTZ_RIGHTUP, PTZCommand.PTZ_RIGHTDOWN },
            new List<PTZCommand>() { PTZCommand.PTZ_LEFT, PTZCommand.PTZ_LEFTUP, PTZCommand.PTZ_LEFTDOWN }
        };

        private bool isRunning_;
        /// <summary>
        /// The repeat thread reads this on each pass, and setting it ends the loop at the next
        /// check.
        /// </summary>
        private bool doneThread_;
        private Thread ptzCommandThread;

        public DX4600PtzControl(DX4600System system, int channel)
            : base()
        {
            this.System = system;
            this.Channel = channel;
        }
        public DX4600System System { get; protected set; }
        public int Channel { get; protected set; }

        public int MaxPanSpeed { get { return 5; } }
        public int MaxTiltSpeed { get { return 5; } }
        public int MaxZoomSpeed { get { return 5; } }
        public int MaxFocusSpeed { get { return 1; } }
        public int MaxIrisSpeed { get { return 1; } }
        public int MaxPresetNumber { get { return 0xFF; } }
        public int MaxPatternNumber { get { return 0xFF; } }

        public int LastPtzSpeed {
            get; protected set;
        }
        /// <summary>
        /// Only a changed value reaches the device, so setting the same speed again sends no
        /// command. The first set to 0 sends nothing either, because LastPtzSpeed starts at 0.
        /// </summary>
        public int PtzSpeed
        {
            get { return LastPtzSpeed; }
            set
            {
                if (value != LastPtzSpeed)
                {
                    LastPtzSpeed = value;
                    SendCommand(PTZCommand.PTZ_SPEED, value);
                }
            }
        }
        public PTZCommand LastPTZCommand { get; protected set; }

        protected void SendCommand(PTZCommand command)
        {
            SendCommand(command, 0);
        }
        protected void SendCommand(PTZCommand command, int preset)
        {
            // PTZ_SPEED is left out so that a speed update does not replace the direction that
            // DoPTZThread compares against.
            if (command != PTZCommand.PTZ_SPEED)
            {
                LastPTZCommand = command;
            }
            // Channel - 1 turns this object's channel number into the value sent, so channel 1
            // goes out as 0. The preset field also carries the speed or the pattern number,
            // depending on the command.
            var ctrl = new PTZControl()
            {
                Channel = Channel - 1,
                PTZCommand = command,
                Preset = preset
            };
            System.DirectCall(handle => DX4600Invoke.DVR_PTZControl(handle, ref ctrl));
        }
        public void PanTilt(int pan, int tilt)
        {
            // Example: pan 3 and tilt -2 give i = 1 and j = 2, which is PTZ_RIGHTDOWN, and a speed
            // of (3 + 2) / 2 = 2 in integer division. Pan 4 and tilt 0 give PTZ_RIGHT at speed 4.
            var i = (pan > 0) ? 1 : (pan < 0 ? 2 : 0);
            var j = (tilt > 0) ? 1 : (tilt < 0 ? 2 : 0);

            var speed = Math.Abs(pan) + Math.Abs(tilt);
            if (i != 0 && j != 0)
            {
                speed /= 2;
            }
            // The speed goes out before the direction, and only if it changed.
            PtzSpeed = speed;
            SendCommand(Commands[i][j]);

            if (Commands[i][j] != PTZCommand.PTZ_STOP)
            {
                // At most one repeat thread runs. A running thread is stopped and replaced, so the
                // new thread repeats the current i, j and speed.
                if (ptzCommandThread != null && ptzCommandThread.IsAlive)
                {
                    doneThread_ = true;
                    ptzCommandThread.Interrupt();
                    ptzCommandThread.Join();
                }
                // Cleared only once no old thread is left to set it again.
                doneThread_ = false;
                ptzCommandThread = new Thread(() => DoPTZThread(i, j, speed));
                ptzCommandThread.IsBackground = true;
                ptzCommandThread.Start();
            }
            else
            {
                // There is no join here: the STOP just sent also changed LastPTZCommand, so a
                // running thread ends at its next check either way.
                doneThread_ = true;
            }
        }
        /// <summary>
        /// Zero sends PTZ_STOP, which also ends any pan/tilt repeat thread because LastPTZCommand
        /// changes.
        /// </summary>
        public void Zoom(int speed)
        {
            if (speed == 0)
            {
                SendCommand(PTZCommand.PTZ_STOP);
            }
            else
            {
                PtzSpeed = Math.Abs(speed);
                SendCommand((speed > 0) ? PTZCommand.PTZ_ZOOM_IN : PTZCommand.PTZ_ZOOM_OUT);
            }
        }
        public void Preset(int preset, bool set)
        {
            SendCommand((set) ? PTZCommand.PTZ_PRESET_SET : PTZCommand.PTZ_PRESET_MOVE, preset);
        }
        /// <summary>
        /// Only starting a recording throws. A stop request returns without sending anything.
        /// </summary>
        public void PatternRecord(int pattern, bool start)
        {
            if (start)
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// The pattern number goes out in the preset field of a PTZ_PRESET_TOUR command.
        /// </summary>
        public void Pattern(int pattern)
        {
            SendCommand(PTZCommand.PTZ_PRESET_TOUR, pattern);
        }
        public void Aux(int aux, bool on)
        {
        }
        /// <summary>
        /// Unlike Zoom, zero sends nothing here, and no speed is set before the command.
        /// </summary>
        public void Focus(int speed)
        {
            if (speed == 0)
            {
                return;
            }
            SendCommand((speed > 0) ? PTZCommand.PTZ_FOCUS_IN : PTZCommand.PTZ_FOCUS_OUT);
        }
        /// <summary>
        /// Follows the same rule as Focus: zero is ignored, and the sign alone picks the command.
        /// </summary>
        public void Iris(int speed)
        {
            if (speed == 0)
            {
                return;
            }
            SendCommand((speed > 0) ? PTZCommand.PTZ_IRIS_PLUS : PTZCommand.PTZ_IRIS_MINUS);
        }
        public void Start()
        {
            SendCommand(PTZCommand.PTZ_START);
        }
        public void Stop()
        {
            SendCommand(PTZCommand.PTZ_END);
        }
        /// <summary>
        /// Each pass resends the direction with its speed, then sleeps 500 ms. Interrupt from
        /// PanTilt wakes the sleep with ThreadInterruptedException, which the general catch
        /// swallows; the loop then sees doneThread_ set and exits. Any other command, such as a
        /// zoom or a preset, also ends the loop on its next pass.
        /// </summary>
        private void DoPTZThread(int i, int j, int speed)
        {
            while (!doneThread_)
            {
                isRunning_ = true;
                try
                {
                    if (LastPTZCommand == Commands[i][j])
                    {
                        PtzSpeed = speed;
                        SendCommand(Commands[i][j]);
                        Thread.Sleep(500);
                    }
                    else
                    {
                        doneThread_ = true;
                    }
                }
                catch (ThreadAbortException)
                {
                    // Cancels a pending abort, so the thread leaves only through the doneThread_
                    // check.
                    Thread.ResetAbort();
                }
                catch (Exception)
                {
                }
            }
            isRunning_ = false;
        }
    }
}
