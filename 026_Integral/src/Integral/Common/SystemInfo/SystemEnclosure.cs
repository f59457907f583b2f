/*
 * Reads chassis details through WMI by querying the Win32_SystemEnclosure class on each property
 * access. SerialNumber reads the SerialNumber property, and Product reads the Name property, both
 * through GetItem. Failures are only written to debug output, so callers get null when a value is
 * unavailable.
 */
using System;
using System.Management;

namespace Integral.Common.SystemInfo
{
	/// <summary>
	/// SystemEnclosure class wraps the Win32_SystemEnclosure 
	/// WMI class.
	/// </summary>
    public class SystemEnclosure
	{
        internal SystemEnclosure() { }

		public string SerialNumber
		{
			get {
				return GetItem("SerialNumber");
			}
		}

		public string Product
		{
			get { 
				return GetItem("Name"); 
			}
		}

        /// <summary>
        /// Returns the first non-null value of the property across instances, in enumeration order.
        /// It returns null when there is no such value or when the query fails.
        /// </summary>
        public string GetItem(string item)
        {
            string val = null;
            try
            {
                ManagementClass mc = new ManagementClass("Win32_SystemEnclosure");
                ManagementObjectCollection moc = mc.GetInstances(); 

                if(moc != null)
                    foreach (ManagementObject mo in moc)
                    {
                        try
                        {
                            val = (string)mo[item];
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Debug.WriteLine(e.ToString());
                        }
                        if (val != null) break;
                    }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }
            return val;
        }
	}
}
