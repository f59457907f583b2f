/*
 * Counts Enter calls, each undone by disposing the returned instance; Busy needs two open.
 */
using System;

namespace Syraro
{

	class SimpleMonitor : IDisposable
	{

		private int _busyCount;

		public bool Busy
		{
			get { return _busyCount > 1; }
		}

		public IDisposable Enter()
		{
			_busyCount++;
			return this;
		}

		public void Dispose()
		{
			_busyCount--;
		}

	}

}
