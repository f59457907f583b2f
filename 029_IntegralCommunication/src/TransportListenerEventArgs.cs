/*
 * Carries one chunk of received bytes, and optionally a device name, to PortEvent subscribers.
 */
using System;

namespace Integral.Communication
{
	[Serializable]
	public class TransportListenerEventArgs : System.EventArgs
	{	
		public byte[] bytes;
		public string DevName;
		public TransportListenerEventArgs(){}
	}
}
