/*
 * Defines an abstract keyboard source with thirteen EventHandler events: eight move directions,
 * zoom in, zoom out, stop, key down and key up. Subclasses fire these events. Each event keeps its
 * subscribers in a private delegate field. The add and remove accessors update that field with a
 * compare-and-swap loop rather than a lock. Subclasses override StartInput and StopInput and call
 * the protected OnX methods, all of which go through Raise. Raise marks the keyboard as connected
 * on every call, whether or not anyone is subscribed.
 */
using Dranetia.UniversalKeyboard.EventParams;
using System;
using System.Threading;

namespace Dranetia.UniversalKeyboard
{
	/// <summary>
	/// Subclasses do the actual input reading. This base only stores subscribers and dispatches
	/// events, and KeyboardConnected stays false until the first event is raised.
	/// </summary>
	public abstract class BaseKeyboard
	{

		// THREAD SAFE
		private EventHandler MoveUpEvent;
		public event EventHandler MoveUp
		{
			add
			{
				// Takes a snapshot of the current list. The loop below then retries from whatever
				// value another thread has installed.
				EventHandler handler = MoveUpEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					// Delegate.Combine returns a new delegate and leaves assumed unchanged, so a
					// failed swap throws away only this local result. Combine(null, value) returns
					// value itself.
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					// Stores combined only if the field still equals assumed, and returns the
					// value it found either way. If another add or remove ran in between, handler
					// differs from assumed and the loop rebuilds from that newer list, so the
					// concurrent change is kept.
					handler = Interlocked.CompareExchange(ref MoveUpEvent , combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveUpEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					// Delegate.Remove drops the last occurrence of value. If value was never
					// added, the list comes back unchanged, and removing the only handler yields
					// null.
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					// Follows the same retry rule as add: a concurrent change forces another
					// Remove against the newer list.
					handler = Interlocked.CompareExchange(ref MoveUpEvent , removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler MoveUpRightEvent;
		/// <summary>
		/// Applies the same compare-and-swap add/remove pattern as MoveUp to its own field. Every
		/// event below repeats it unchanged.
		/// </summary>
		public event EventHandler MoveUpRight
		{
			add
			{
				EventHandler handler = MoveUpRightEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveUpRightEvent , combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveUpRightEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveUpRightEvent , removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler MoveRightEvent;
		public event EventHandler MoveRight
		{
			add
			{
				EventHandler handler = MoveRightEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveRightEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveRightEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveRightEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler MoveDownRightEvent;
		public event EventHandler MoveDownRight
		{
			add
			{
				EventHandler handler = MoveDownRightEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveDownRightEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveDownRightEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveDownRightEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler MoveDownEvent;
		public event EventHandler MoveDown
		{
			add
			{
				EventHandler handler = MoveDownEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveDownEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveDownEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveDownEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler MoveDownLeftEvent;
		public event EventHandler MoveDownLeft
		{
			add
			{
				EventHandler handler = MoveDownLeftEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveDownLeftEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveDownLeftEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveDownLeftEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler MoveLeftEvent;
		public event EventHandler MoveLeft
		{
			add
			{
				EventHandler handler = MoveLeftEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveLeftEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveLeftEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveLeftEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler MoveUpLeftEvent;
		public event EventHandler MoveUpLeft
		{
			add
			{
				EventHandler handler = MoveUpLeftEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveUpLeftEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = MoveUpLeftEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref MoveUpLeftEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler ZoomInEvent;
		public event EventHandler ZoomIn
		{
			add
			{
				EventHandler handler = ZoomInEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref ZoomInEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = ZoomInEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref ZoomInEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler ZoomOutEvent = null;
		public event EventHandler ZoomOut
		{
			add
			{
				EventHandler handler = ZoomOutEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref ZoomOutEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = ZoomOutEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref ZoomOutEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler StopEvent = null;
		public event EventHandler Stop
		{
			add
			{
				EventHandler handler = StopEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value); 
					handler = Interlocked.CompareExchange(ref StopEvent, combined, assumed); 
				} while (handler != assumed); 
			}
			remove
			{
				EventHandler handler = StopEvent; 
				EventHandler assumed;
 
				do
				{
					assumed = handler; 
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value); 
					handler = Interlocked.CompareExchange(ref StopEvent, removed, assumed); 
				} while (handler != assumed); 
			}
		}

		// THREAD SAFE
		private EventHandler KeyDownEvent = null;
		public event EventHandler KeyDown
		{
			add
			{
				EventHandler handler = KeyDownEvent;
				EventHandler assumed;

				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value);
					handler = Interlocked.CompareExchange(ref KeyDownEvent, combined, assumed);
				} while (handler != assumed);
			}
			remove
			{
				EventHandler handler = KeyDownEvent;
				EventHandler assumed;

				do
				{
					assumed = handler;
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value);
					handler = Interlocked.CompareExchange(ref KeyDownEvent, removed, assumed);
				} while (handler != assumed);
			}
		}

		// THREAD SAFE
		private EventHandler KeyUpEvent = null;
		public event EventHandler KeyUp
		{
			add
			{
				EventHandler handler = KeyUpEvent;
				EventHandler assumed;

				do
				{
					assumed = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(assumed, value);
					handler = Interlocked.CompareExchange(ref KeyUpEvent, combined, assumed);
				} while (handler != assumed);
			}
			remove
			{
				EventHandler handler = KeyUpEvent;
				EventHandler assumed;

				do
				{
					assumed = handler;
					EventHandler removed = (EventHandler)Delegate.Remove(assumed, value);
					handler = Interlocked.CompareExchange(ref KeyUpEvent, removed, assumed);
				} while (handler != assumed);
			}
		}

		/// <summary>
		/// Starts false and becomes true the first time any event is raised. Nothing in this class
		/// sets it back to false.
		/// </summary>
		public bool KeyboardConnected { get; set; }

		/// <summary>
		/// Set to false in the constructor. This class never reads it, so its meaning is left to
		/// subclasses.
		/// </summary>
		protected bool StopAll { get; set; }
		public bool SendKeyEvents { get; set; }

		public BaseKeyboard()
		{
			KeyboardConnected = false;
			StopAll = false;
		}

		/// <summary>
		/// Reads the field once and hands Raise that snapshot. A handler removed while this raise
		/// is running is still invoked this time.
		/// </summary>
		protected virtual void OnMoveUp(EventArgs args)
		{
			Raise(MoveUpEvent, args);
		}

		protected virtual void OnMoveUpRight(EventArgs args)
		{
			Raise(MoveUpRightEvent, args);
		}
		
		protected virtual void OnMoveRight(EventArgs args)
		{
			Raise(MoveRightEvent, args);
		}

		protected virtual void OnMoveDownRight(EventArgs args)
		{
			Raise(MoveDownRightEvent, args);
		}

		protected virtual void OnMoveDown(EventArgs args)
		{
			Raise(MoveDownEvent, args);
		}

		protected virtual void OnMoveDownLeft(EventArgs args)
		{
			Raise(MoveDownLeftEvent, args);
		}

		protected virtual void OnMoveLeft(EventArgs args)
		{
			Raise(MoveLeftEvent, args);
		}

		protected virtual void OnMoveUpLeft(EventArgs args)
		{
			Raise(MoveUpLeftEvent, args);
		}

		protected virtual void OnZoomIn(EventArgs args)
		{
			Raise(ZoomInEvent, args);
		}

		protected virtual void OnZoomOut(EventArgs args)
		{
			Raise(ZoomOutEvent, args);
		}

		protected virtual void OnStop(EventArgs args)
		{
			Raise(StopEvent, args);
		}

		protected virtual void OnKeyDown(EventArgs args)
		{
			Raise(KeyDownEvent, args);
		}

		protected virtual void OnKeyUp(EventArgs args)
		{
			Raise(KeyUpEvent, args);
		}

		/// <summary>
		/// Empty by default, and subclasses override it to begin reading input. options is passed
		/// untyped, so its expected content is defined by each override.
		/// </summary>
		public virtual void StartInput(object options)
		{

		}

		public virtual void StopInput()
		{

		}

		/// <summary>
		/// Every OnX method ends here. The connected flag is set before the null check, so raising
		/// an event with no subscribers still marks the keyboard as connected. Handlers run
		/// synchronously on the caller's thread with this keyboard as sender, and an exception from
		/// a handler propagates back to the subclass that raised it.
		/// </summary>
		protected void Raise(EventHandler handler, EventArgs args)
		{
			KeyboardConnected = true;
			if (handler != null)
			{
				handler(this, args);
			}
		}
	}
}
