namespace Integral.Communication
{
	// This is the event for passing received data bytes to the subscriber protocol.
	public delegate void DevicePortEventHandler(object sender, TransportListenerEventArgs args);

	// Interface for a transport listener: raises PortEvent
	// with the bytes received on its port.
	public interface IPortListener
	{
		/// <summary>
		/// Raised from whichever thread receives the data, so subscribers must not assume the
		/// caller's thread.
		/// </summary>
		event DevicePortEventHandler PortEvent;
		void StartListening();
		void StopListening();
	}
}
