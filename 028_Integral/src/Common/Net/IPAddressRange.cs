using System.Net;

namespace Integral.Common.Net
{
	/// <summary>
	/// The first and last address of a subnet, as NetworkUtility.GetIPAddressRange works them out.
	/// </summary>
	public class IPAddressRange
	{
		public IPAddress StartingIPAddress { get; set; }

		public IPAddress EndingIPAddress { get; set; }
	}
}
