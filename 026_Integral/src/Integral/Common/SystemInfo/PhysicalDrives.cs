/*
 * Lists physical drives through WMI and gives each one a label. Drives enumerates
 * Win32_PhysicalMedia and numbers each instance by its position. Each PhysicalDrive then uses that
 * number to pick the instance at the same position from Win32_PhysicalMedia or Win32_DiskDrive, so
 * matching relies on both classes enumerating in the same order. WMI errors are only logged, and a
 * partial or empty result is returned.
 */
using System.Collections.Generic;
using System;
using System.Management;

namespace Integral.Common.SystemInfo
{
    public class PhysicalDrive
    {
        protected string m_SerialNumber;
        protected int m_PhysDriveNumber;

        /// <summary>
        /// When no serial is passed and the number is non-negative, the label is the WMI serial,
        /// then the Win32_DiskDrive Model. If the label is still empty, it becomes "HDD #" plus the
        /// number; for example, drive 2 gives "HDD #2".
        /// </summary>
        public PhysicalDrive(int physDriveNumber, string serialNumber)
        {
            m_PhysDriveNumber = physDriveNumber;
            m_SerialNumber = string.Empty;

            if ((serialNumber == null || serialNumber == string.Empty) && m_PhysDriveNumber >= 0)
            {
                m_SerialNumber = this["SerialNumber"];

                if (m_SerialNumber == null || m_SerialNumber == string.Empty)
                {
                    m_SerialNumber = GetItem("Win32_DiskDrive", "Model");
                }
            }

            if (m_SerialNumber == null || m_SerialNumber == string.Empty) m_SerialNumber = "HDD #" + physDriveNumber;
        }

        public string SerialNumber
        {
            get
            {
                return m_SerialNumber; 
            }
        }

        public int DriveNumber
        {
            get
            {
                return m_PhysDriveNumber; 
            }
        }

        public override string ToString()
        {
            return m_SerialNumber; 
        }

        /// <summary>
        /// Reads the named Win32_PhysicalMedia property for this drive's position; for example,
        /// this["SerialNumber"].
        /// </summary>
        public string this[string name]
        {
            get
            {
                return GetItem("Win32_PhysicalMedia", name);
            }
        }

        /// <summary>
        /// Walks the instances counting from 0 and reads the property at index m_PhysDriveNumber.
        /// It returns string.Empty if there are fewer instances or the query fails, and null if the
        /// property itself is null.
        /// </summary>
        private string GetItem(string wmiClass, string name)
        {
            string val = string.Empty;
            ManagementClass mc = null;
            ManagementObjectCollection moc = null;
            int dnNumber;
            try
            {
                mc = new ManagementClass(wmiClass);
                moc = mc.GetInstances();
                if (moc != null)
                {
                    dnNumber = 0;
                    foreach (ManagementObject mo in moc)
                    {
                        if (dnNumber == m_PhysDriveNumber)
                        {
                            try
                            {
                                val = (string)mo[name];
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Debug.WriteLine(e.ToString());
                            }
                            break;
                        }
                        dnNumber++;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }
            return val;
        }
    }

    static class PhysicalDrives
    {
        /// <summary>
        /// Each access runs a fresh WMI query and constructs new PhysicalDrive objects, which run
        /// further queries when the serial is missing.
        /// </summary>
        public static PhysicalDrive[] Drives
        {
            get
            {
                List<PhysicalDrive> physDrives = new List<PhysicalDrive>();
                ManagementClass mc = null;
                ManagementObjectCollection moc = null;
                string SerialNumber = null;
                int dnNumber;

                try
                {
                    mc = new ManagementClass("Win32_PhysicalMedia");
                    moc = mc.GetInstances();
                    if (moc != null)
                    {
                        dnNumber = 0;
                        foreach (ManagementObject mo in moc)
                        {
                            try
                            {
                                // SerialNumber is declared outside the loop, so if this cast
                                // throws, the previous drive's value is passed on to the next
                                // PhysicalDrive.
                                SerialNumber = (string)mo["SerialNumber"];
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Debug.WriteLine(e.ToString());
                            }
                            physDrives.Add(new PhysicalDrive(dnNumber, SerialNumber));
                            dnNumber++;
                        }
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.ToString());
                }

                return physDrives.ToArray();
            }
        }
    }
}
