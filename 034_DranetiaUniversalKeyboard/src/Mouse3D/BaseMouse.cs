using System;

namespace Dranetia.UniversalKeyboard.Mouse3D
{
    /// <summary>
    /// Provides abstract access to common mouse functionality
    /// </summary>
    public abstract class BaseMouse
    {
        /// <summary>
        /// Event for moving up
        /// </summary>
        public event EventHandler MoveUp;

        /// <summary>
        /// Event for moving up right
        /// </summary>
        public event EventHandler MoveUpRight;

        /// <summary>
        /// Event for moving right
        /// </summary>
        public event EventHandler MoveRight;

        /// <summary>
        /// Event for moving down right
        /// </summary>
        public event EventHandler MoveDownRight;

        /// <summary>
        /// Event for moving down
        /// </summary>
        public event EventHandler MoveDown;

        /// <summary>
        /// Event for moving down left
        /// </summary>
        public event EventHandler MoveDownLeft;

        /// <summary>
        /// Event for moving left
        /// </summary>
        public event EventHandler MoveLeft;

        /// <summary>
        /// Event for moving up left
        /// </summary>
        public event EventHandler MoveUpLeft;

        /// <summary>
        /// Event for zoom in
        /// </summary>
        public event EventHandler ZoomIn;

        /// <summary>
        /// Event for zoom out
        /// </summary>
        public event EventHandler ZoomOut;

        /// <summary>
        /// Event for stop (no key pressed)
        /// </summary>
        public event EventHandler Stop;

        /// <summary>
        /// Event for key changing states (non motion)
        /// </summary>
        public event EventHandler KeyDown;

        /// <summary>
        /// Event for key changing states (non motion)
        /// </summary>
        public event EventHandler KeyUp;

        /// <summary>
        /// Set true by the first Raise call, whether or not a handler is attached.
        /// </summary>
        public bool MouseConnected { get; set; }

        /// <summary>
        /// Flag indicating listener loop status
        /// </summary>
        protected bool StopAll { get; set; }

        /// <summary>
        /// Flag indicating whether to send key events or not
        /// </summary>
        public bool SendKeyEvents { get; set; }

        public BaseMouse()
        {
            MouseConnected = false;
            // StopAll starts false so a listener loop in a derived class runs until it is set.
            StopAll = false;
        }

        /// <summary>
        /// On the move up event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveUp(EventArgs args)
        {
            Raise(MoveUp, args);
        }

        /// <summary>
        /// On the move up right event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveUpRight(EventArgs args)
        {
            Raise(MoveUpRight, args);
        }

        /// <summary>
        /// On the move right event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveRight(EventArgs args)
        {
            Raise(MoveRight, args);
        }

        /// <summary>
        /// On the move down right event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveDownRight(EventArgs args)
        {
            Raise(MoveDownRight, args);
        }

        /// <summary>
        /// On the move down event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveDown(EventArgs args)
        {
            Raise(MoveDown, args);
        }

        /// <summary>
        /// On the move down left event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveDownLeft(EventArgs args)
        {
            Raise(MoveDownLeft, args);
        }

        /// <summary>
        /// On the move left event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveLeft(EventArgs args)
        {
            Raise(MoveLeft, args);
        }

        /// <summary>
        /// On the move up left event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnMoveUpLeft(EventArgs args)
        {
            Raise(MoveUpLeft, args);
        }

        /// <summary>
        /// On the zoom in event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnZoomIn(EventArgs args)
        {
            Raise(ZoomIn, args);
        }

        /// <summary>
        /// On the zoom out event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnZoomOut(EventArgs args)
        {
            Raise(ZoomOut, args);
        }

        /// <summary>
        /// On stop event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnStop(EventArgs args)
        {
            Raise(Stop, args);
        }

        /// <summary>
        /// On key down event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnKeyDown(EventArgs args)
        {
            Raise(KeyDown, args);
        }

        /// <summary>
        /// On key up event
        /// </summary>
        /// <param name="args">An empty event args</param>
        protected virtual void OnKeyUp(EventArgs args)
        {
            Raise(KeyUp, args);
        }

        /// <summary>
        /// Does nothing here; derived classes override it to begin reading and may interpret
        /// options as they choose.
        /// </summary>
        public virtual void StartInput(object options)
        {

        }

        /// <summary>
        /// Does nothing here; derived classes override it to end reading.
        /// </summary>
        public virtual void StopInput()
        {

        }

        /// <summary>
        /// raises an event
        /// </summary>
        /// <param name="handler">The event handler fired</param>
        /// <param name="args">The event args passed to the handler</param>
        protected void Raise(EventHandler handler, EventArgs args)
        {
            // Set before the null check, so an event with no subscribers still marks the mouse
            // connected.
            MouseConnected = true;
            // Events with no subscribers are skipped instead of throwing on a null delegate.
            if (handler == null) return;
            // Handlers run on the calling thread in subscription order, and any exception reaches
            // the caller.
            handler(this, args);
        }
    }
}
