/*
 * Reads motherboard details through WMI by querying the Win32_Baseboard class afresh on every
 * property access. SerialNumber and Product both go through GetItem, which returns one named
 * property from the first instance that has a value for it. Errors are written only to debug
 * output and never thrown, so callers get null whenever the value is unavailable.
 */
using System;
using System.ComponentModel;
using System.Management;

namespace Integral.Common.SystemInfo
{
	/// <summary>
	/// Motherboard class wraps the Win32_Baseboard 
	/// WMI class.
	/// </summary>
	public class Motherboard
	{
		//Protected constructor visible to all
		//inheriting classes
        protected Motherboard() {}

		/// <summary>
		/// Internal constructor used to create instances
		/// within this library.
		/// </summary>
		internal Motherboard(int i1) { }

        [Category("Values"), Description("Serial board value")]
		public string SerialNumber
		{
			get {
				return GetItem("SerialNumber");
			}
		}

        [Category("Values"), Description("Product Name")]
		public string Product
		{
			get { 
				return GetItem("Product"); 
			}
		}

        /// <summary>
        /// Scans the instances in enumeration order and returns the first non-null value of the
        /// property. It returns null when there are no instances, when every instance holds null,
        /// or when the query fails. A failed cast on one instance is logged and the scan moves on
        /// to the next instance, leaving val null for that step.
        /// </summary>
        [Browsable(false)]
        public string GetItem(string item)
        {
            string val = null;
            try
            {
                ManagementClass mc = new ManagementClass("Win32_Baseboard"); 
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
