/*
 * Turns raw Spacemouse HID reports into keyboard-style events for a camera controller.
 * HandleAcquiredData passes each buffer to an ISpacemousePro parser and branches on the report
 * type. A straight report is stored without any event, a key report becomes a button mask for
 * HandleButtons, and a rotation report is merged with any stored straight report and scaled to the
 * PTZ range. The result then drives pan/tilt joystick events and, when SendKeyEvents is set, zoom
 * push/release events. LastJoystickEvent, inherited from the base class, remembers the last x, y
 * and key code, so stop and release events fire once when motion returns to zero.
 */
namespace Dranetia.UniversalKeyboard.Mouse3D
{
    using System;
    using Dranetia.UniversalKeyboard.EventParams;
    using Dranetia.UniversalKeyboard.Win32;

    /// <summary>
    /// Implements functionality exclusive to the Spacemouse product line. All spatially driven input holds over from spaceMouseBase. 
    /// This takes the spaceMouseBase functionality a step further by addng in logic for button to handle key presses and handle
    /// LED illumination.
    /// </summary>
    internal class SpacemouseInputDevice : spaceMouseBase
    {
        /// <summary>
        /// Running maximum used to turn axis values into percentages. It is static, so every
        /// instance shares it. It only ever grows, and never resets.
        /// </summary>
        private static double AXIS_MAX = 700d;
        public const int FULL_SCREEN = 2;
        public const int HOME_PRESET = 1;
        public const int ACTIVEPTZ = 1;

        /// <summary>
        /// Camera range requested from each joystick axis conversion.
        /// </summary>
        public const int MINIMUM_PTZ_VALUE = -1000;
        public const int MAXIMUM_PTZ_VALUE = 1000;

        private bool lastJoystickDataWasZero = true;

        private ISpacemousePro Spacemouse;

        /// <summary>
        /// Straight report held until the next rotation report merges it. It is null when nothing
        /// is pending.
        /// </summary>
        private SpacemousePro.SpacemouseData previousStraightSpacemouseData;

        public bool SendKeyEvents { get; set; }

        public SpacemouseInputDevice()
        {
            Spacemouse = new SpacemousePro();
        }

        /// <summary>
        /// Sets lastJoystickDataWasZero and asks the device parser to re-zero its axes.
        /// </summary>
        private void SpacemouseProOnConnected()
        {
            lastJoystickDataWasZero = true;
            Spacemouse.Rezero();
        }
        
        protected override void HandleDeviceUnplugged()
        {
            lastJoystickDataWasZero = true;
        }

        /// <summary>
        /// Every report is first parsed by the Spacemouse parser. Only the report type decides what
        /// happens next.
        /// </summary>
        protected override void HandleAcquiredData(InputReport inputReport)
        {
            byte[] rawData = inputReport.Buffer;
            SpacemousePro.SpacemouseData speedomeKeyData = this.Spacemouse.ProcessData(rawData);
            // A straight report only replaces the pending one. No event is raised, and an earlier
            // unmerged straight report is overwritten.
            if (speedomeKeyData.reportType == SpacemousePro.ReportType.STRAIGHT)
            {
                this.previousStraightSpacemouseData = speedomeKeyData;
                return;
            }

            // Created for every key and rotation report, so no axis or button state carries over
            // between reports.
            IJoystickData joystickData = new SpacemouseProData();

            if (speedomeKeyData.reportType == SpacemousePro.ReportType.KEY)
            {
               // Each pressed key's enum value is OR-ed into the mask; e.g. keys valued 0x1000 and
               // 0x0010 give 0x1010.
               foreach (SpacemousePro.Keys key in speedomeKeyData.PressedKeys)
                {
                    joystickData.Buttons = joystickData.Buttons | ((uint)key);
                }

                // A key report with no pressed keys raises nothing. Key reports leave the pending
                // straight report in place.
                if (joystickData.Buttons != 0)
                {
                    this.HandleButtons(joystickData);
                }

                return;
            }

            if (speedomeKeyData.reportType == SpacemousePro.ReportType.ROTATION)
            {
                // A pending straight report is blended with this rotation and then cleared, so it
                // affects only one rotation report.
                if (previousStraightSpacemouseData != null)
                {
                    // When signs differ, the larger magnitude wins, and a winning straight value
                    // is halved. E.g. straight 400 against rotation -100 gives 200, while straight
                    // 100 against rotation -300 gives -300. Integer division truncates, so 5 / 2
                    // is 2.
                    if (Math.Sign(previousStraightSpacemouseData.X) != Math.Sign(speedomeKeyData.rotationX))
                    {
                        joystickData.X = Math.Abs(previousStraightSpacemouseData.X) > Math.Abs(speedomeKeyData.rotationX)
                                          ? previousStraightSpacemouseData.X / 2
                                          : speedomeKeyData.rotationX;
                    }
                    else
                    {
                        // Same sign: half the straight value plus the rotation; e.g. 400 and 100
                        // give 300. A zero on either side counts as sign 0, so zero paired with a
                        // nonzero value takes the branch above.
                        joystickData.X = (previousStraightSpacemouseData.X / 2) + speedomeKeyData.rotationX;
                    }

                    if (Math.Sign(previousStraightSpacemouseData.Y) != Math.Sign(speedomeKeyData.rotationY))
                    {
                        joystickData.Y = Math.Abs(previousStraightSpacemouseData.Y) > Math.Abs(speedomeKeyData.rotationY)
                                          ? previousStraightSpacemouseData.Y / 2
                                          : speedomeKeyData.rotationY;
                    }
                    else
                    {
                        joystickData.Y = (previousStraightSpacemouseData.Y / 2) + speedomeKeyData.rotationY;
                    }

                    joystickData.Z = speedomeKeyData.Z;
                    // U is filled from the straight report's updown only here; the unmerged path
                    // leaves U at its default.
                    joystickData.U = previousStraightSpacemouseData.updown;
                    this.previousStraightSpacemouseData = null;
                }
                else
                {
                    joystickData.X = speedomeKeyData.rotationX;
                    joystickData.Y = speedomeKeyData.rotationY;
                    joystickData.Z = speedomeKeyData.Z;
                }

                // Each axis is scaled into MINIMUM_PTZ_VALUE..MAXIMUM_PTZ_VALUE by the joystick
                // data's own conversion, which may also apply a dead zone.
                int zAxis = joystickData.ConvertJoystickZValueToCameraValue(MINIMUM_PTZ_VALUE, MAXIMUM_PTZ_VALUE);
                int xAxis = joystickData.ConvertJoystickXValueToCameraValue(MINIMUM_PTZ_VALUE, MAXIMUM_PTZ_VALUE);
                int yAxis = joystickData.ConvertJoystickYValueToCameraValue(MINIMUM_PTZ_VALUE, MAXIMUM_PTZ_VALUE);

                // Pan/tilt runs on every rotation report; zoom runs only when SendKeyEvents is
                // true, and HandleButtons clears that flag on NodeSelect.
                if (this.SendKeyEvents)
                {
                    HandleJoystickMove(xAxis, yAxis);
                    HandleJoystickTwist(zAxis);
                }
                else
                {
                    HandleJoystickMove(xAxis, yAxis);
                }
            }
        }

        private void HandleJoystickTwist(int zAxis)
        {
            // Release is sent once, using whatever code slot 2 holds. HandleButtons also writes
            // that slot, so a zero twist after a button press releases the button's code.
            if (zAxis == 0 && LastJoystickEvent[2] != 0)
            {
                this.Raise(KeyReleaseEvnt, new KeyEventArgs(LastJoystickEvent[2]));
                EmptyLastJoystickTwist();
            }
            else if (zAxis != 0)
            {
                // A nonzero twist sends a push on every report while it lasts, not only on the
                // first, and records ZoomIn or ZoomOut for the later release.
                if (zAxis > 0)
                {
                    this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.ZoomIn));
                    LastJoystickEvent[2] = (int) SpeedomeKeycode.ZoomIn;
                }
                else if (zAxis < 0)
                {
                    this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.ZoomOut));
                    LastJoystickEvent[2] = (int) SpeedomeKeycode.ZoomOut;
                }
            }

        }

        /// <summary>
        /// Raises AXIS_MAX to the larger magnitude first. This keeps the percentages below within
        /// -100..100.
        /// </summary>
        private void HandleJoystickMove(int xAxis, int yAxis)
        {
            // Only magnitudes above the current maximum raise it.
            if (Math.Abs(xAxis) > AXIS_MAX)
            {
                AXIS_MAX = Convert.ToDouble(Math.Abs(xAxis));   
            }

            if (Math.Abs(yAxis) > AXIS_MAX)
            {
                AXIS_MAX = Convert.ToDouble(Math.Abs(yAxis));
            }

            // E.g. with AXIS_MAX 700, xAxis 350 gives 50. After an xAxis of 1000, AXIS_MAX becomes
            // 1000, and a later 350 gives 35.
            int x = Convert.ToInt32((Convert.ToDouble(xAxis) / AXIS_MAX) * 100);
            int y = Convert.ToInt32((Convert.ToDouble(yAxis) / AXIS_MAX) * 100);

            // A stop is pushed only on the first all-zero report after motion. Clearing the stored
            // move stops it repeating.
            if ((xAxis == 0 && yAxis == 0) && (LastJoystickEvent[0] != 0 || LastJoystickEvent[1] != 0))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.PanTiltStop)); 
                this.EmptyLastJoystickMove();
            }
            else
            {
                // This branch also runs when both axes are zero and the last move was already
                // zero, so resting reports still raise a (0,0) joystick event.
                this.Raise(JoystickEvnt, new JoysticEventArgs(x,y));

                // Store off last joystick state for comparison.
                LastJoystickEvent[0] = xAxis;
                LastJoystickEvent[1] = yAxis;
            }

        }

        /// <summary>
        /// The if/else chain acts only on the first matching flag in this order. E.g. a mask with
        /// both the full-screen and home bits sends only the full-screen push.
        /// </summary>
        private void HandleButtons(IJoystickData joystickData)
        {
            // Special buttons
            if (MouseButtonCommands.ActivateFullScreenSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.Screen, FULL_SCREEN));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.Screen;
    
            }
            else if (MouseButtonCommands.OpenIrisSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.OpenIris));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.OpenIris;
                // Push and stop are sent back to back, so one key report yields a single step.
                // Slot 2 ends up holding the stop code, which a later zero twist would release.
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.IrisStop));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.IrisStop;
            }
            else if (MouseButtonCommands.CloseIrisSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.CloseIris));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.OpenIris;
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.IrisStop));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.IrisStop;
            }
            else if (MouseButtonCommands.DecreaseFocusSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.DecreaseFocus));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.DecreaseFocus;
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.FocusStop));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.FocusStop;
            }
            else if (MouseButtonCommands.IncreaseFocusSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.IncreaseFocus));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.IncreaseFocus;
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.IncreaseFocusStop));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.IncreaseFocusStop;
            }
            else if (MouseButtonCommands.GoHomeSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.GoPreset, HOME_PRESET));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.GoPreset;
            }
            else if (MouseButtonCommands.NodeSelector(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.NodeSelect));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.NodeSelect;
                // Selecting a node turns off twist-to-zoom events for later rotation reports.
                this.SendKeyEvents = false;

            }
            else if (MouseButtonCommands.CameraSelector(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.CameraSelect));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.CameraSelect;
            }
            else if (MouseButtonCommands.PrevCameraSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.PreviousCamera));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.PreviousCamera;
            }
            else if (MouseButtonCommands.NextCameraSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.NextCamera));
                LastJoystickEvent[2] = (int)SpeedomeKeycode.NextCamera;
            }
            else if (MouseButtonCommands.ActivatePtzSet(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.Screen, ACTIVEPTZ));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.Screen;
            }
            else if (MouseButtonCommands.GoLive(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.GoLive));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.GoLive;
            }
            else if (MouseButtonCommands.QuickSearch(joystickData.Buttons))
            {
                this.Raise(KeyPushEvnt, new KeyEventArgs((int)SpeedomeKeycode.QuickSearch));
                LastJoystickEvent[2] = (int) SpeedomeKeycode.QuickSearch;
            }
        }
    }
}
