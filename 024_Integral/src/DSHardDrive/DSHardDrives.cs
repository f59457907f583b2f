/*
 * Builds a list of the fixed disks reported by WMI Win32_DiskDrive, one DSHardDriveInfo per disk,
 * and exposes it through hardDriveInfo with an initialized flag. Init runs from the constructor
 * when asked and from Refresh. It calls GetDriveInfos, which reads status, PNP device id, index
 * and size from WMI and turns the hex-pair serial into text. It also asks GetLocation for a sort
 * number taken from the matching Win32_PnPSignedDriver Location, and attaches SMART attributes
 * looked up by device id. Each call replaces the whole list; nothing is merged with the previous
 * one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using DSSmartDrive;

namespace DSHardDrive
{
    public class DSHardDrives
    {
        public IEnumerable<DSHardDriveInfo> hardDriveInfo { get; set; }
        public bool initialized { get; private set; }

        public DSHardDrives(bool initialize = false)
        {
            if (initialize)
            {
                Init();
            }

        }

        /// <summary>
        /// initialized goes false only when GetDriveInfos itself throws. Errors inside its loop are
        /// caught there, so a short or even empty list can still leave initialized true.
        /// </summary>
        public void Init()
        {
            try
            {
                hardDriveInfo = GetDriveInfos();
                initialized = true;
            }
            catch (Exception e)
            {
                initialized = false;
                Trace.WriteLine(string.Format("Error initializing hardDriveInfo: {0}", e.ToString()));
            }
        }
        /// <summary>
        /// Refresh is a full rebuild through Init, including a new WMI query and a new SmartDrives
        /// search.
        /// </summary>
        public void Refresh()
        {
            Init();
        }

        private static IEnumerable<DSHardDriveInfo> GetDriveInfos()
        {
            var hardDriveList = new List<DSHardDriveInfo>() { };

            try
            {
                // The SMART searcher is initialized once before the disk query, and every drive in
                // the loop below looks up its attributes in it by PNP device id.
                DSSmartDrive.SmartDrives smartSearcher = new SmartDrives();
                smartSearcher.Init();

                // WQL LIKE with % matches any suffix, so only disks whose MediaType begins with
                // "Fixed" are listed.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DiskDrive WHERE MediaType LIKE 'Fixed%'"))
                {
                    foreach (var mo in searcher.Get())
                    {
                        string status, deviceId, serial_txt, sn_convert;

                        status = mo["Status"] as string;
                        // A drive that WMI reports as "OK" (in any case) but with an empty
                        // Partitions value is marked "DEGRADED". Convert.ToString returns "" for
                        // null, so a missing property counts as empty too.
                        if (string.Compare(status, "OK", true) == 0 && String.IsNullOrEmpty(Convert.ToString(mo["Partitions"])))
                        {
                            status = "DEGRADED";
                        }
                        deviceId = mo["PNPDeviceID"] as string;

                        serial_txt = mo["SerialNumber"] as string;
                        sn_convert = "";
                        try
                        {
                            // Each pair of hex digits becomes one character, and pairs worth 32 (a
                            // space) are dropped: "41422043" gives "ABC". With an odd length the
                            // last digit is ignored. A null serial or a non-hex pair throws, is
                            // traced, and keeps whatever was decoded before it.
                            for (int i = 0; i < serial_txt.Length - 1; i += 2)
                            {
                                string s = serial_txt.Substring(i, 2);
                                uint n = Convert.ToUInt32(s, 16);
                                if (n == 32)
                                {
                                }
                                else sn_convert += Convert.ToChar(n);

                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(string.Format("Error reading hard drive {0} serial number: {1}", deviceId, ex.ToString()));
                        }

                        // GetLocation's exceptions are not caught in this loop, so they end the
                        // enumeration at the outer catch, which still returns the drives added so
                        // far.
                        int driveNumber = GetLocation(deviceId);

                        var driveInfo = new DSHardDriveInfo
                        {
                            DriveNumber = driveNumber,
                            DriveName = deviceId,
                            DriveSerialNumber = sn_convert,
                            DriveFound = true,
                            DriveStatus = status,
                            DriveIndex = Convert.ToInt32(mo["Index"]),
                            DriveCapacity = Convert.ToInt64(mo["Size"]),
                            SmartAttributes = smartSearcher.GetAttributes(deviceId)
                        };
                        hardDriveList.Add(driveInfo);

                    }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine("Error reading hard drive info");
            }

            return hardDriveList;
        }


        /// <summary>
        /// Returns the first number it can parse from a matching driver's Location, or -1 when no
        /// driver matches or nothing parses. Example: "Channel 3, Target Id 0" gives 3 from the
        /// first part. If the first part is not a number once "Channel " is removed, the second
        /// part is tried with "Target Id " removed.
        /// </summary>
        private static int GetLocation(string deviceId)
        {
            string[] substr = { "" };

            using (var searcher =
                new ManagementObjectSearcher("root\\CIMV2",
                string.Format("SELECT * FROM Win32_PnPSignedDriver WHERE DeviceID = '{0}'",
                deviceId.Replace("'", "''").Replace(@"\", @"\\")))
                )
            {
                foreach (var device in searcher.Get())
                {
                    string location = device["Location"].ToString();
                    substr = location.Split(new string[] { ", " }, StringSplitOptions.None);

                    // find the drive number - a value that can be used to sort and present the drives
                    // in a known and consistent order. 

                    int driveLoc;
                    if (Int32.TryParse(substr[0].Replace("Channel ", ""), out driveLoc))
                    {
                        return (driveLoc);
                    }
                    if (substr.Length > 1)
                    {
                        if (Int32.TryParse(substr[1].Replace("Target Id ", ""), out driveLoc))
                        {
                            return (driveLoc);
                        }
                    }
                }
            }
            
            return (-1);
        }
 
    }

}
