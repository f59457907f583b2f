/*
 * Enumerates every Win32_CDROMDrive instance through WMI and wraps each one in a CDRomDrive tagged
 * with its enumeration position, which is the same position CDRomDrive seeks when it queries
 * again. Failures go to the debug output, and whatever was collected so far is returned, so the
 * result is an empty array rather than null when WMI is unavailable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Diagnostics;

namespace Integral.Common.SystemInfo
{
    internal static class CDRomDrives
    {
        //returns an array of CDRomDrive for all
        //CDRom drives on the system
        public static CDRomDrive[] Drives
        {
            get
            {
                List<CDRomDrive> retValues = new List<CDRomDrive>();
                ManagementClass cDrv = null;
                ManagementObjectCollection cD = null;
                try
                {
                    cDrv = new ManagementClass("Win32_CDROMDrive");
                    cD = cDrv.GetInstances();

                    if(cD!=null)
                    {
                        int i=0;
                        string model=null;
                        string drive=null;
                        foreach (ManagementObject cDRom in cD)
                        {
                            try
                            {

                                // model and drive are declared outside the loop. If reading them
                                // throws, the drive is still added, carrying the previous
                                // instance's values, or null for the first instance.
                                model = (string)cDRom["Name"];
                                drive = (string)cDRom["Drive"];
                            }catch(Exception ex)
                            {
                                Debug.WriteLine(ex.ToString());
                            }
                            retValues.Add(new CDRomDrive(i,model,drive));
                            i++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.ToString());
                }

                return retValues.ToArray();
            }
        }
    }
}
