/*
 * Lists, selects and tests printers through the WMI Win32_Printer class. Printers copies each
 * instance's name and default flag into a nested Printer object. SetDefault and PrintTestPage both
 * locate the instance by exact name through FindManagementObject and invoke a WMI method on it.
 * Every WMI failure is written to debug output, so callers see an empty list or no effect rather
 * than an exception.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;

namespace Integral.Common.SystemInfo
{
    public class PrinterProperties
    {
        internal PrinterProperties() { }

        /// <summary>
        /// Returns Array of Printers in the system.
        /// Returns an empty array if it doesn't find any
        /// </summary>
        public Printer[] Printers
        {
            get
            {
                // Address is never filled here. A failure part-way through returns the printers
                // collected so far.
                List<Printer> printerList = new List<Printer>();

                ManagementClass mc = null;
                ManagementObjectCollection moc = null;

                try
                {
                    mc = new ManagementClass("Win32_Printer");
                    moc = mc.GetInstances();

                    if (moc != null)
                        foreach (ManagementObject mo in moc)
                        {
                            // NB: Simplified method. Do not use it, use SystemInfo class
                            Printer p = new Printer();
                            p.Name = (string)mo["Name"];
                            p.Default = (bool)mo["Default"];
                            printerList.Add(p);
                        }
                }
                catch (System.Exception e)
                {
                    Debug.WriteLine(e.ToString());
                }

                return printerList.ToArray();
            }
        }

        /// <summary>
        /// Describes a printer installed in the system.
        /// </summary>
        public class Printer
        {
            public string Name;
			public string Address;
            public bool Default;
        }

        /// <summary>
        /// Does nothing when no printer has exactly this name. The WMI method's return value is
        /// ignored.
        /// </summary>
        public void SetDefault(string name)
        {
            try
            {
                ManagementObject m = FindManagementObject(name);
                if(m != null)
                { //Call the method SetDefaultPrinter  
                    m.InvokeMethod("SetDefaultPrinter", null); 	
                }	
            }
            catch (System.Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
        }

        public void PrintTestPage(string name)
        {
            try
            {
                ManagementObject m = FindManagementObject(name);
                if(m != null)
                {	   
                    m.InvokeMethod("PrintTestPage", null); 	
                }	
            }
            catch (System.Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Returns the first instance whose Name matches exactly, using case-sensitive ordinal
        /// string equality. It returns null when there is no match or when the query throws. A null
        /// Name on an instance throws, which ends the search with null.
        /// </summary>
        private ManagementObject FindManagementObject(string name)
        {
            ManagementClass mc = null;
            ManagementObjectCollection moc = null;
            
            try
            {
                mc = new ManagementClass("Win32_Printer");
                moc = mc.GetInstances();

                if (moc != null)
                    foreach (ManagementObject mo in moc)
                    {
                        string oName = (string)mo["Name"];
                        if (oName.Equals(name))
                        {
                            return mo;
                        }
                    }
            }
            catch (System.Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
            return null;
        }
    }
}
