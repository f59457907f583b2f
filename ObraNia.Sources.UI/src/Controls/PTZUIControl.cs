/*
 * Turns pointer drags and wheel turns on a camera's video window, or hardware keyboard events,
 * into pan, tilt and zoom commands on the camera's IPTZControl. Mouse and keyboard input both end
 * in Move and Zoom, which remember the last command sent and skip repeats, so a stream of
 * identical events reaches the camera once. Zoom runs until it is stopped explicitly: a wheel turn
 * starts a short timer whose tick calls Zoom(0). Dispose unhooks the input and then stops any
 * movement and zoom still running.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dranetia.UniversalKeyboard;
using Dranetia.UniversalKeyboard.EventParams;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// The eight pan/tilt directions and none.
    /// </summary>
    internal enum PtzDirection
    {
        /// <summary>
        /// None also means stop: Move sends MoveStop for it.
        /// </summary>
        None,
        Up,
        UpRight,
        Right,
        DownRight,
        Down,
        DownLeft,
        Left,
        UpLeft
    }

    /// <summary>
    /// Drives a rendered camera's pan, tilt and zoom from its video window: holding the left
    /// button moves the camera towards the pointer, faster the further it is from the centre;
    /// the wheel zooms. Releasing the button stops the camera.
    /// </summary>
    public class PTZUIControl : IDisposable
    {
        /// <summary>
        /// The highest nudge speed the PTZ controls take, in percent.
        /// </summary>
        internal const int MaxSpeedPercent = 60;

        /// <summary>
        /// The share of the half-window around the centre where the pointer moves nothing.
        /// </summary>
        private const float DeadZone = 0.1f;

        /// <summary>
        /// Ptz reads PTZControl from this on every call, so with a null renderInfo every Move and
        /// Zoom does nothing.
        /// </summary>
        private readonly IStreamRenderInfo _renderInfo;
        private Control _window;
        /// <summary>
        /// Each wheel event restarts this 300 ms timer; when it ticks, Zoom(0) ends the zoom.
        /// </summary>
        private readonly Timer _zoomStop = new Timer { Interval = 300 };
        /// <summary>
        /// The last zoom sent (1, -1 or 0); Zoom compares against it to skip repeats and to choose
        /// which stop call ends the previous zoom.
        /// </summary>
        private int _zooming;
        /// <summary>
        /// The last direction and speeds sent; Move skips a call that matches all three.
        /// </summary>
        private PtzDirection _moving;
        private int _panSpeed, _tiltSpeed;

        public PTZUIControl(IStreamRenderInfo renderInfo)
            : this(renderInfo, true)
        {
        }

        /// <summary>
        /// With useVideoWindow false no mouse handlers are attached; the keyboard subclass relies
        /// on this.
        /// </summary>
        protected PTZUIControl(IStreamRenderInfo renderInfo, bool useVideoWindow)
        {
            _renderInfo = renderInfo;
            _zoomStop.Tick += (sender, e) => Zoom(0);
            // A destination that is not a Windows Forms control leaves _window null, so no mouse
            // input is handled.
            _window = useVideoWindow && renderInfo != null ? renderInfo.RenderDestination as Control : null;
            if (_window != null)
            {
                _window.MouseDown += Window_MouseDown;
                _window.MouseMove += Window_MouseMove;
                _window.MouseUp += Window_MouseUp;
                _window.MouseWheel += Window_MouseWheel;
            }
        }

        protected IPTZControl Ptz
        {
            get { return _renderInfo != null ? _renderInfo.PTZControl : null; }
        }

        /// <summary>
        /// The direction and speeds (percent, 0 to MaxSpeedPercent) for a pointer at 'point' of a
        /// window of 'size': towards the pointer from the centre, each axis as fast as the pointer is
        /// far along it; an axis under a third of the other one does not move.
        /// </summary>
        internal static PtzDirection Direction(PointF point, SizeF size, out int panSpeed, out int tiltSpeed)
        {
            // Window 400x300 and pointer at (350, 75) give x = 150/200 = 0.75 and y = 75/150 =
            // 0.5. Y is flipped so that up is positive, and a zero size gives 0 on that axis.
            float x = size.Width > 0 ? (point.X - size.Width / 2) / (size.Width / 2) : 0;
            float y = size.Height > 0 ? (size.Height / 2 - point.Y) / (size.Height / 2) : 0;
            // Positions beyond the window's edges are clamped, so speeds never exceed
            // MaxSpeedPercent.
            x = Math.Max(-1, Math.Min(1, x));
            y = Math.Max(-1, Math.Min(1, y));
            // For x = 0.9 and y = 0.2, y is below 0.9/3 = 0.3 and is zeroed, giving Right at pan
            // round(0.9*60) = 54. The x test runs first against the unchanged y; a zeroed x then
            // cannot zero y, because |y| < 0 never holds.
            if (Math.Abs(x) < DeadZone || Math.Abs(x) < Math.Abs(y) / 3)
                x = 0;
            if (Math.Abs(y) < DeadZone || Math.Abs(y) < Math.Abs(x) / 3)
                y = 0;
            panSpeed = (int)Math.Round(Math.Abs(x) * MaxSpeedPercent);
            tiltSpeed = (int)Math.Round(Math.Abs(y) * MaxSpeedPercent);

            // For the 0.75/0.5 example, neither axis is zeroed, so the result is UpRight with pan
            // 45 and tilt 30.
            if (x == 0 && y == 0)
                return PtzDirection.None;
            if (x == 0)
                return y > 0 ? PtzDirection.Up : PtzDirection.Down;
            if (y == 0)
                return x > 0 ? PtzDirection.Right : PtzDirection.Left;
            if (y > 0)
                return x > 0 ? PtzDirection.UpRight : PtzDirection.UpLeft;
            return x > 0 ? PtzDirection.DownRight : PtzDirection.DownLeft;
        }

        /// <summary>
        /// Moves the camera (None stops it); a repeat of the current move is not sent again.
        /// </summary>
        internal void Move(PtzDirection direction, int panSpeed, int tiltSpeed)
        {
            IPTZControl ptz = Ptz;
            // MouseMove fires for every pixel, and most moves map to the same command, which is
            // therefore not resent. The remembered state changes only when a PTZ control exists.
            if (ptz == null || (direction == _moving && panSpeed == _panSpeed && tiltSpeed == _tiltSpeed))
                return;
            _moving = direction;
            _panSpeed = panSpeed;
            _tiltSpeed = tiltSpeed;
            // The single-axis directions pass only that axis's speed.
            switch (direction)
            {
                case PtzDirection.Up: ptz.MoveUp(tiltSpeed); break;
                case PtzDirection.UpRight: ptz.MoveUpRight(panSpeed, tiltSpeed); break;
                case PtzDirection.Right: ptz.MoveRight(panSpeed); break;
                case PtzDirection.DownRight: ptz.MoveDownRight(panSpeed, tiltSpeed); break;
                case PtzDirection.Down: ptz.MoveDown(tiltSpeed); break;
                case PtzDirection.DownLeft: ptz.MoveDownLeft(panSpeed, tiltSpeed); break;
                case PtzDirection.Left: ptz.MoveLeft(panSpeed); break;
                case PtzDirection.UpLeft: ptz.MoveUpLeft(panSpeed, tiltSpeed); break;
                // None and any other value stop the camera.
                default: ptz.MoveStop(); break;
            }
        }

        /// <summary>
        /// Zooms in (1), out (-1) or stops zooming (0).
        /// </summary>
        internal void Zoom(int direction)
        {
            IPTZControl ptz = Ptz;
            // Every call cancels a pending timed stop; the wheel handler restarts the timer
            // afterwards, so a keyboard zoom runs until an explicit stop.
            _zoomStop.Stop();
            if (ptz == null || direction == _zooming)
                return;
            // Changing direction first ends the current zoom: going from 1 to -1 sends ZoomInStop
            // and then ZoomOut.
            if (_zooming > 0)
                ptz.ZoomInStop();
            else if (_zooming < 0)
                ptz.ZoomOutStop();
            _zooming = direction;
            if (direction > 0)
                ptz.ZoomIn();
            else if (direction < 0)
                ptz.ZoomOut();
        }

        private void Window_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing the button moves the camera at once, using the same calculation as a drag.
            if (e.Button == MouseButtons.Left)
                Window_MouseMove(sender, e);
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // During a move, e.Button is the button held down, so only a left-button drag steers
            // the camera.
            if (e.Button != MouseButtons.Left)
                return;
            int pan, tilt;
            // e.Location is in client coordinates, so it is measured against ClientSize, not the
            // window's outer size.
            PtzDirection direction = Direction(e.Location, _window.ClientSize, out pan, out tilt);
            Move(direction, pan, tilt);
        }

        private void Window_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                Move(PtzDirection.None, 0, 0);
        }

        /// <summary>
        /// Each wheel turn zooms until the wheel rests for a moment.
        /// </summary>
        private void Window_MouseWheel(object sender, MouseEventArgs e)
        {
            // Math.Sign turns any delta into 1 or -1, for example 120 into 1. Turning again the
            // same way sends nothing new but restarts the timer, extending the zoom.
            Zoom(Math.Sign(e.Delta));
            _zoomStop.Start();
        }

        public virtual void Dispose()
        {
            // Handlers are removed before the camera is stopped, so no late mouse event can start
            // it again.
            if (_window != null)
            {
                _window.MouseDown -= Window_MouseDown;
                _window.MouseMove -= Window_MouseMove;
                _window.MouseUp -= Window_MouseUp;
                _window.MouseWheel -= Window_MouseWheel;
                _window = null;
            }
            // Stops the camera and the zoom before the timer is disposed, because Zoom(0) calls
            // _zoomStop.Stop().
            Move(PtzDirection.None, 0, 0);
            Zoom(0);
            _zoomStop.Dispose();
        }
    }

    /// <summary>
    /// Drives a rendered camera from the hardware keyboard's joystick and zoom keys; the joystick's
    /// deflection (0 to 100) sets the speed.
    /// </summary>
    public class PTZKeyboardInput : PTZUIControl
    {
        private readonly BaseKeyboard _keyboard;

        public PTZKeyboardInput(BaseKeyboard keyboard, IStreamRenderInfo renderInfo)
            : base(renderInfo, false)
        {
            _keyboard = keyboard;
            _keyboard.MoveUp += Keyboard_MoveUp;
            _keyboard.MoveUpRight += Keyboard_MoveUpRight;
            _keyboard.MoveRight += Keyboard_MoveRight;
            _keyboard.MoveDownRight += Keyboard_MoveDownRight;
            _keyboard.MoveDown += Keyboard_MoveDown;
            _keyboard.MoveDownLeft += Keyboard_MoveDownLeft;
            _keyboard.MoveLeft += Keyboard_MoveLeft;
            _keyboard.MoveUpLeft += Keyboard_MoveUpLeft;
            _keyboard.ZoomIn += Keyboard_ZoomIn;
            _keyboard.ZoomOut += Keyboard_ZoomOut;
            _keyboard.Stop += Keyboard_Stop;
        }

        private void Joystick(PtzDirection direction, EventArgs e)
        {
            JoysticEventArgs joystick = e as JoysticEventArgs;
            // Deflection is scaled to the speed range with integer division: Pan 50 gives
            // 50*60/100 = 30, and anything above 100 gives 60. Event args that are not
            // JoysticEventArgs move at full speed, 60.
            int pan = joystick != null ? Math.Min(100, joystick.Pan) * MaxSpeedPercent / 100 : MaxSpeedPercent;
            int tilt = joystick != null ? Math.Min(100, joystick.Tilt) * MaxSpeedPercent / 100 : MaxSpeedPercent;
            Move(direction, pan, tilt);
        }

        private void Keyboard_MoveUp(object sender, EventArgs e) { Joystick(PtzDirection.Up, e); }
        private void Keyboard_MoveUpRight(object sender, EventArgs e) { Joystick(PtzDirection.UpRight, e); }
        private void Keyboard_MoveRight(object sender, EventArgs e) { Joystick(PtzDirection.Right, e); }
        private void Keyboard_MoveDownRight(object sender, EventArgs e) { Joystick(PtzDirection.DownRight, e); }
        private void Keyboard_MoveDown(object sender, EventArgs e) { Joystick(PtzDirection.Down, e); }
        private void Keyboard_MoveDownLeft(object sender, EventArgs e) { Joystick(PtzDirection.DownLeft, e); }
        private void Keyboard_MoveLeft(object sender, EventArgs e) { Joystick(PtzDirection.Left, e); }
        private void Keyboard_MoveUpLeft(object sender, EventArgs e) { Joystick(PtzDirection.UpLeft, e); }
        private void Keyboard_ZoomIn(object sender, EventArgs e) { Zoom(1); }
        private void Keyboard_ZoomOut(object sender, EventArgs e) { Zoom(-1); }

        /// <summary>
        /// A single Stop key ends both the movement and the zoom.
        /// </summary>
        private void Keyboard_Stop(object sender, EventArgs e)
        {
            Move(PtzDirection.None, 0, 0);
            Zoom(0);
        }

        /// <summary>
        /// The keyboard handlers are removed first; base.Dispose then stops the camera and the
        /// zoom.
        /// </summary>
        public override void Dispose()
        {
            _keyboard.MoveUp -= Keyboard_MoveUp;
            _keyboard.MoveUpRight -= Keyboard_MoveUpRight;
            _keyboard.MoveRight -= Keyboard_MoveRight;
            _keyboard.MoveDownRight -= Keyboard_MoveDownRight;
            _keyboard.MoveDown -= Keyboard_MoveDown;
            _keyboard.MoveDownLeft -= Keyboard_MoveDownLeft;
            _keyboard.MoveLeft -= Keyboard_MoveLeft;
            _keyboard.MoveUpLeft -= Keyboard_MoveUpLeft;
            _keyboard.ZoomIn -= Keyboard_ZoomIn;
            _keyboard.ZoomOut -= Keyboard_ZoomOut;
            _keyboard.Stop -= Keyboard_Stop;
            base.Dispose();
        }
    }
}
