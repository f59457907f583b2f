using System;
using System.Collections.Generic;
using System.Reflection;

namespace Integral.Common
{
	/// <summary>
	/// An immutable list of handlers that holds each handler's target through a weak reference, so a
	/// subscriber is not kept alive by subscribing. Handlers whose target has been collected are skipped
	/// and dropped. Like Delegate.Combine/Remove, every change returns a new list (null when empty).
	/// </summary>
	public sealed class WeakMulticastDelegate
	{
		private sealed class Entry
		{
			public readonly WeakReference Target;
			public readonly MethodInfo Method;
			public readonly Type DelegateType;

			public Entry(Delegate handler)
			{
				Target = handler.Target == null ? null : new WeakReference(handler.Target);
				Method = handler.Method;
				DelegateType = handler.GetType();
			}

			public bool IsAlive
			{
				get { return Target == null || Target.IsAlive; }
			}

			public bool Matches(Delegate handler)
			{
				return Method.Equals(handler.Method) && ReferenceEquals(Target == null ? null : Target.Target, handler.Target);
			}

			public Delegate CreateDelegate()
			{
				if(Target == null)
					return Delegate.CreateDelegate(DelegateType, Method);
				object target = Target.Target;
				return target == null ? null : Delegate.CreateDelegate(DelegateType, target, Method);
			}
		}

		private readonly Entry[] _entries;

		private WeakMulticastDelegate(Entry[] entries)
		{
			_entries = entries;
		}

		/// <summary>
		/// Returns a list holding the handlers of <paramref name="existing"/> and each handler of
		/// <paramref name="handler"/> that is not in it yet.
		/// </summary>
		public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate existing, Delegate handler)
		{
			if(handler == null)
				return existing;
			List<Entry> entries = Live(existing);
			foreach(Delegate single in handler.GetInvocationList())
			{
				if(!entries.Exists(e => e.Matches(single)))
					entries.Add(new Entry(single));
			}
			return entries.Count == 0 ? null : new WeakMulticastDelegate(entries.ToArray());
		}

		/// <summary>
		/// Returns the list without the handlers of <paramref name="handler"/>; null when none is left.
		/// </summary>
		public static WeakMulticastDelegate Remove(WeakMulticastDelegate existing, Delegate handler)
		{
			List<Entry> entries = Live(existing);
			if(handler != null)
			{
				foreach(Delegate single in handler.GetInvocationList())
					entries.RemoveAll(e => e.Matches(single));
			}
			return entries.Count == 0 ? null : new WeakMulticastDelegate(entries.ToArray());
		}

		/// <summary>
		/// Calls every handler whose target is still alive, in the order they were added.
		/// </summary>
		public void InvokeSafe(params object[] args)
		{
			foreach(Entry entry in _entries)
			{
				Delegate handler = entry.CreateDelegate();
				if(handler != null)
					handler.DynamicInvoke(args);
			}
		}

		private static List<Entry> Live(WeakMulticastDelegate existing)
		{
			List<Entry> entries = new List<Entry>();
			if(existing != null)
				entries.AddRange(Array.FindAll(existing._entries, e => e.IsAlive));
			return entries;
		}
	}
}
