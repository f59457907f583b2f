/*
 * Represents one optical drive found through the WMI Win32_CDROMDrive class. It keeps the model,
 * drive letter and position that were captured when it was created, and it queries live properties
 * on demand. The drive is identified only by its zero-based position in the instance enumeration,
 * so MediaLoaded and the indexer enumerate Win32_CDROMDrive again on every call and read the
 * instance at that same position. Neither throws: they return false or null when WMI fails, when
 * the property is missing or has another type, or when the position is past the end.
 */
using System;
using System.Management;
using System.Diagnostics;

namespace Integral.Common.SystemInfo
{
    public class CDRomDrive
    {
        private string m_Model;
        private string m_Drive;
        /// <summary>
        /// Position in the Win32_CDROMDrive enumeration. It points at the same drive only while WMI
        /// enumerates drives in the same order as when this object was built.
        /// </summary>
        private int m_PhysDriveNumber;//Zero based index

        public CDRomDrive(int physDriveNumber,string model, string drive)
        {
            m_Model = model;
            m_PhysDriveNumber = physDriveNumber;
            m_Drive = drive;
        }

        //returns true if a disk is loaded, otherwise
        //returns false.
        public bool MediaLoaded
        {
            get
            {
                bool bRet = false;
                ManagementClass cDrv = null;
                ManagementObjectCollection cD = null;
                try
                {
                    cDrv = new ManagementClass("Win32_CDROMDrive");
                    cD = cDrv.GetInstances();
                    if(cD!=null)
                    {
                         int i=0;
                         foreach (ManagementObject cDRom in cD)
                         {
                            // Example: with m_PhysDriveNumber 1, the first instance only raises i
                            // to 1 and the second instance is read. If there are fewer instances
                            // than the index, the loop ends and false is returned.
                            if(i==m_PhysDriveNumber)
                            {
                                  try
                                    {
                                        // The unboxing cast throws if the value is null or not a
                                        // bool. The inner catch then leaves bRet false, and the
                                        // loop still breaks.
                                        bRet = (bool)cDRom["MediaLoaded"];
                                    }
                                    catch(Exception ex)
                                    {
                                        Debug.WriteLine(ex.ToString());
                                    }
                               break;
                            }
                            i++;
                          }
                      }
                   }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.ToString());
                }

                return bRet;

            }

        }
        //returns the media serial number (Volume Serial Number)
        public string MediaSerialNumber
        {
            get
            {
               // Goes through the indexer, so each read makes a full WMI query and yields null on
               // any failure.
               return this["VolumeSerialNumber"];
            }
        }

        //returns the drive model i.e.
        //"PC-CD RW 1232A"
        public string Model
        {
            get
            {
               return m_Model;

            }
        }

        //returns the device id of the CDRomDrive
        // i.e. "E:";
        public string Drive
        {
            get
            {
               return m_Drive;
            }

        }
        //returns the zero based index of the CDRomDrive i.e. 0
        public int DriveNumber
        {
            get
            {
                return m_PhysDriveNumber;
            }
        }

        //indexer: returns the property corresponding
        //to the name given as an argument. Valid
        //argument are those contained in
        //the properties of Win32_CDROMDrive WMI class
        public string this[string name]
        {
            get
            {

                string sRet = null;
                ManagementClass cDrv = null;
                ManagementObjectCollection cD = null;

                try
                {
                    cDrv = new ManagementClass("Win32_CDROMDrive");
                    cD = cDrv.GetInstances();

                    if(cD!=null)
                    {
                       int i=0;
                       foreach (ManagementObject cDRom in cD)
                       {
                            if(i==m_PhysDriveNumber)
                            {
                                 try
                                    {
                                        // A property that is not a string, or a name
                                        // Win32_CDROMDrive does not have, throws here. The
                                        // exception is caught and sRet stays null.
                                        sRet = (string)cDRom[name];
                                    }
                                    catch(Exception ex)
                                    {
                                        Debug.WriteLine(ex.ToString());
                                    }
                                    break;
                            }
                            i++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.ToString());
                }
                return sRet;
            }
        }
    }
}
