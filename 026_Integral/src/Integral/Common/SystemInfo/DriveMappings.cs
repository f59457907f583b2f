using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;

namespace Integral.Common.SystemInfo
{
    /// <summary>
    /// Lists and changes logical drive mappings: the listing comes from WMI Win32_LogicalDisk, and
    /// mapping and unmapping run net.exe.
    /// </summary>
    public class DriveMappings
    {

        //constructor can only be called within
        //this project, i.e can only be instantiated
        //from SystemInformationManager.
        internal DriveMappings()
        {
        }

        //returns an array of DriveMapping objects
        public DriveMapping[] Drives
        {
            get
            {
                List<DriveMapping> driveMaps = new List<DriveMapping>();
                ManagementClass cDrv = null;
                ManagementObjectCollection cD = null;
                try
                {
                    //GetInstances returns all logical disks,
                    //whether they are physically present or not.
                    cDrv = new ManagementClass("Win32_LogicalDisk");
                    cD = cDrv.GetInstances();

                    if(cD!=null)
                    {
                        foreach (ManagementObject drive in cD)
                        {
                            DriveMapping driveMap=new DriveMapping();
                            // Name is the drive letter with its colon, for example "C:", which is
                            // the form GetSpecificDrive and AvailableDriveLetters compare against.
                            driveMap.Name = (string)drive["Name"];

                            // Description is dependant on DriveType
                            driveMap.Description =(string)drive["Description"];

                            //ProviderName exist only for a Network drive
                            // it is the UNC path.
                            driveMap.NetworkPath = (string)drive["ProviderName"];

                            //FreeSpace is Int64 in WMI_LogicalDrive, but UInt64 in
                            //the framework. Convert will take care of this...
                            driveMap.FreeSpace =Convert.ToInt64(drive["FreeSpace"]);

                            //DriveType is an Int32 in the WMI_LogicalDisk,
                            // but is Int64 in
                            //the framework. Convert will take care of this...
                            driveMap.DriveType =(DriveTypes)(int) Convert.ToInt64(drive["DriveType"]);

                            //VolumeName exist only for a physically present Logical Disk
                            driveMap.VolumeName = (string)drive["VolumeName"];


                            //Use regular associator query to proved the link between
                            //the logical drive and its corresponding partition.
                            //associated with physical drive.

                            driveMap.PartitionCount = drive.GetRelated("Win32_DiskPartition").Count;
                            driveMaps.Add(driveMap);
                       }
                    }
                }
                catch (Exception ex)
                {
                    // If any one disk throws, the whole enumeration stops here and only the disks
                    // read before it are returned.
                    Debug.WriteLine(ex.ToString());
                }
                return driveMaps.ToArray();
            }
        }

        //returns a specific DriveMapping by Arbitrary (user defined)
        //Name (Drive letter) instead of by volume id.... User determined
        //drive letters change, volume id is hard-coded for physical drive.
        //If the drive is unable to be found; this method will
        //  return null.
        //
        public DriveMapping GetSpecificDrive(string Name)
        {
            DriveMapping retValue = null;

            try
            {
                DriveMapping[] drives = Drives;
                foreach(DriveMapping d in drives)
                {
                    // The comparison is exact and case-sensitive, so "g:" or "G" will not match
                    // "G:".
                    if(d.Name==Name)
                    {
                        retValue = d;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return retValue;
        }

        public DriveMapping GetSpecificDriveByVolumeName(string VolumeName)
        {
            DriveMapping retValue = null;

            try
            {
                DriveMapping[] drives = Drives;
                foreach(DriveMapping d in drives)
                {
                    // Any drive whose VolumeName is null matches a null argument, so passing null
                    // returns the first such drive, for example a network mapping.
                    if(d.VolumeName==VolumeName)
                    {
                        retValue = d;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return retValue;
        }

        //returns  ArrayList of unused drive letters on current machine.
        //useful when adding a network drive... just pick
        // one of these...
        public ArrayList AvailableDriveLetters
        {
            get
            {
                ArrayList available = new ArrayList();

                try
                {
                    // Starts with all 26 letters A: through Z: and then removes every letter that
                    // WMI reports as in use.
                    char myChar='A';
                    for(int i=0;i<26;i++)
                    {
                        String str = myChar + ":";
                        available.Add(str);
                        myChar++;
                    }

                    DriveMapping[] drives =Drives;
                    foreach(DriveMapping d in drives)
                    {
                            foreach(string s in available)
                            {
                                if(s.Equals(d.Name))
                                {
                                    // Removing inside the foreach is only legal because of the
                                    // break right after it; without the break the enumerator would
                                    // throw on its next step.
                                    available.Remove(s);
                                    break;
                                }
                            }
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.ToString());
                }
                return available;
            }
        }

        //Add a network drive letter for the user.
        //driveLetter =i.e. "G:"
        //networkPath=i.e "\\pc1\sharename"
        public void Add(string driveLetter,string networkPath,string user,string password)
        {
            //we use process start to execite net.exe

            ProcessStartInfo psi= new ProcessStartInfo();
            psi.FileName="net";
            // net use takes the password as a positional argument after the path, and /user
            // follows it.
            psi.Arguments=" use " + QuoteArgument(driveLetter) + " " + QuoteArgument(networkPath);
            // When user is given but password is null, QuoteArgument returns null and it is
            // appended as an empty string, so no password token reaches net.exe.
            if(user!=null)
                psi.Arguments += " " + QuoteArgument(password) + " /user:" + QuoteArgument(user);
            psi.Arguments += " /persistent:yes";
            // ErrorDialog only has an effect with UseShellExecute, which is the default for
            // ProcessStartInfo on .NET Framework.
            psi.ErrorDialog=true;
            psi.CreateNoWindow=true;

            var process = Process.Start(psi);
            // Blocks until net.exe exits; a non-zero exit code means the mapping failed and is
            // reported to the caller as an exception.
            process.WaitForExit();
            if(process.ExitCode!=0)
                throw new InvalidOperationException("net use failed with exit code " + process.ExitCode + ".");
        }

        //If no user or password credentials are needed for the
        //connection, this is an easier version.
        public void Add(string driveLetter,string networkPath)
        {
            Add(driveLetter,networkPath,null,null);
        }

        //delete a drive letter i.e. G:
        public void Delete(string driveLetter)
        {
            ProcessStartInfo psi= new ProcessStartInfo();
            psi.FileName="net";
            psi.Arguments=" use " + QuoteArgument(driveLetter) + " /delete";
            psi.ErrorDialog=true;
            psi.CreateNoWindow=true;
            var process = Process.Start(psi);
            process.WaitForExit();
        }

        //wraps a value in quotes so it reaches net.exe as a single argument
        private static string QuoteArgument(string value)
        {
            if(value==null)
                return value;
            // Embedded quotes are removed outright rather than escaped, so a value can never close
            // the quoting early.
            string cleaned = value.Replace("\"", "");
            // Trailing backslashes are doubled because a backslash just before the closing quote
            // would escape it: "\\pc\share\" becomes "\\pc\share\\" inside the quotes.
            int trailingSlashes = cleaned.Length - cleaned.TrimEnd('\\').Length;
            return "\"" + cleaned + new string('\\', trailingSlashes) + "\"";
        }
    }
}
