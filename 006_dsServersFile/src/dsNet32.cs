using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using vb = Microsoft.VisualBasic;

namespace dsServersFile
{
    /// <summary>
    /// Wraps mpr.dll and kernel32 calls to map and unmap network drives, look up the share or user
    /// behind a mapped device, and read or set the computer name.
    /// </summary>
    internal class dsNet32
	{
        //=========================================================

        [DllImport("mpr.dll", EntryPoint = "WNetAddConnectionA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WNetAddConnection([MarshalAs(UnmanagedType.VBByRefStr)]ref string strNetPath, [MarshalAs(UnmanagedType.VBByRefStr)]ref string strPassword, [MarshalAs(UnmanagedType.VBByRefStr)]ref string strLocalName);

        [DllImport("mpr.dll", EntryPoint = "WNetAddConnection2A", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WNetAddConnection2(ref NETRESOURCE lpNetResource, [MarshalAs(UnmanagedType.VBByRefStr)] ref string strPassword, [MarshalAs(UnmanagedType.VBByRefStr)] ref string strUserName, int lngFlags);

        [DllImport("mpr.dll", EntryPoint = "WNetCancelConnectionA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WNetCancelConnection([MarshalAs(UnmanagedType.VBByRefStr)]ref string lpszName, int fForce);

        [DllImport("mpr.dll", EntryPoint = "WNetCancelConnection2A", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WNetCancelConnection2([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpName, int dwFlags, int fForce);

        [DllImport("mpr.dll", EntryPoint = "WNetGetConnectionA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WNetGetConnection([MarshalAs(UnmanagedType.VBByRefStr)]ref string strLocalName, [MarshalAs(UnmanagedType.VBByRefStr)]ref string strRemoteName, ref int lngRemoteNameLen);

        [DllImport("mpr", EntryPoint = "WNetGetUserA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WNetGetUser([MarshalAs(UnmanagedType.VBByRefStr)]ref string strName, [MarshalAs(UnmanagedType.VBByRefStr)]ref string strUserName, ref int lngLength);

        [DllImport("KERNEL32", EntryPoint = "GetComputerNameExA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WGetComputerNameEx(int nameType, [MarshalAs(UnmanagedType.VBByRefStr)]ref string strBuffer, ref int lngSize);

        [DllImport("KERNEL32", EntryPoint = "SetComputerNameA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WSetComputerName([MarshalAs(UnmanagedType.VBByRefStr)]ref string strComputerName);

        private struct NETRESOURCE
        {

            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        private const short dhcMaxComputernameLength = 15;
        private const short dhcNoError = 0;
        /// <summary>
        /// The value 234 is returned when a buffer is too small. The lookup loops below retry when
        /// they get it, using the size the API reports.
        /// </summary>
        private const short dhcErrorMoreData = 234;
        private const short dhcResourceTypeDisk = 1;
        private const short dhcResourceTypePrint = 2;
        private const short dhcConnectUpdateProfile = 1;
        private const short dhcConnectDontUpdateProfile = 0;

        //Start
        //Code added to handle remote share connecting.

        private int AddConnection1(ref string strNetPath, ref string strPwd, ref string strLocalName)
        {
            //Input parameters:
            //strNetPath:       Server and Remote ShareName
            //                  Ex: '\\servername\sharename'

            //strPwd:           A password for a network share, if needed

            //strLocalName:     A valid drive letter from 2-z that isn't being
            //                  used at the current time. This is the
            //                  drive letter that the remote path is
            //                  going to be assigned to.

            return WNetAddConnection(ref strNetPath, ref strPwd, ref strLocalName);
        }

        private int AddConnection2(ref string strNetPath, ref string strLocalName, ref string strUserName, ref string strPwd, [Optional, DefaultParameterValue(null)] ref object fPersistent, [Optional, DefaultParameterValue(null)] ref object fDisk)
        {
            //Description:
            //The AddConnection2 function makes a connection to a network resource. The function can redirect a local device
            //to the network resource.

            //Input parameters:
            //strNetPath:       Server and Remote ShareName
            //                  Ex: '\\servername\sharename'

            //strLocalName:     A valid drive letter from 2-z that isn't being
            //                  used at the current time. This is the
            //                  drive letter that the remote path is
            //                  going to be assigned to.

            //strUserName:      The User Name used to access the network share
            //                  this user has to be authenticated on the remote
            //                  computer in order to grant permission to connect
            //                  to the computer.

            //strPwd:           A password for a network share, if needed

            //fPersistent:
            //                  Change this value to determine if the drive
            //                  assignment is to be available through
            //                  out the Windows session or only for
            //                  the life of the app that is mapping the connection

            //fDisk:
            //                  Change to indicate if The resouces you are connecting
            //                  to are disks (Set 'True') or printer (set 'False')

            int lngRtn;
            // A zeroed structure, so scope, display type, usage and comment go to the API as 0 or
            // null.
            var rstrNetResource = default(NETRESOURCE);

            // An omitted argument arrives as null, and both flags then default to true, which
            // means a persistent disk mapping.
            if (vb.Information.IsNothing(fPersistent))
            {
                fPersistent = true;
            }

            if (vb.Information.IsNothing(fDisk))
            {
                fDisk = true;
            }

            if (Conversions.ToBoolean(fDisk))
            {
                rstrNetResource.dwType = dhcResourceTypeDisk;
            }
            else
            {
                rstrNetResource.dwType = dhcResourceTypePrint;
            }

            rstrNetResource.lpLocalName = strLocalName;
            rstrNetResource.lpRemoteName = strNetPath;
            rstrNetResource.lpProvider = null;

            // lngRtn first holds the connection flags passed to the API, and then the API result.
            // 1 updates the user profile, so the mapping is remembered; 0 does not.
            if (Conversions.ToBoolean(fPersistent))
                lngRtn = dhcConnectUpdateProfile;
            else
                lngRtn = dhcConnectDontUpdateProfile;

            lngRtn = WNetAddConnection2(ref rstrNetResource, ref strPwd, ref strUserName, lngRtn);
            return lngRtn;
        }

        private int CancelConnection1(ref string strLocalName, [Optional, DefaultParameterValue(null)] ref object fForceDisconnect)
        {

            //strLocalName:     The Drive Letter that was redirected to.

            //fForceDisconnect:
            //                  This flag determines if WNetCancelConnection disconnects the system from
            //                  the network resource.

            int lngRtn;
            if (vb.Information.IsNothing(fForceDisconnect))
            {
                fForceDisconnect = false;
            }

            // The VB runtime converts True to -1, so Abs turns it into the 1 the API expects for a
            // forced disconnect. False stays 0.
            lngRtn = WNetCancelConnection(ref strLocalName, Conversions.ToInteger(vb.Conversion.Int(System.Math.Abs(Conversions.ToInteger(fForceDisconnect)))));

            return lngRtn;

        }

        private object CancelConnection2(ref string strLocalName, [Optional, DefaultParameterValue(null)] ref object fForceDisconnect, [Optional, DefaultParameterValue(null)] ref object fUpdateProfile)
        {

            //strLocalName:     The Drive Letter that was redirected to.

            //fForceDisconnect
            //                  This argument determines if WNetCancelConnection disconnects the system from
            //                  the network resource.

            //fUpdateProfile
            //                  This argument determines if WNetCancelConnection updates the user profile.

            //Return values:
            //If the function succeeds, the return value is NO_ERROR. Otherwise, it is one of the following values.

            object functionReturnValue;
            if (Information.IsNothing(fForceDisconnect))
            {
                fForceDisconnect = false;
            }

            if (Information.IsNothing(fUpdateProfile))
            {
                // When omitted, the cancellation also updates the profile, which removes a
                // remembered mapping.
                fUpdateProfile = true;
            }

            int lngConnecType;
            if (Conversions.ToBoolean(fUpdateProfile))
            {
                lngConnecType = dhcConnectUpdateProfile;
            }
            else
            {
                lngConnecType = dhcConnectDontUpdateProfile;
            }

            functionReturnValue = WNetCancelConnection2(ref strLocalName, lngConnecType, Conversions.ToInteger(vb.Conversion.Int(System.Math.Abs(Conversions.ToInteger(fForceDisconnect)))));
            return functionReturnValue;

        }
        //End

        private string GetRemoteName(ref string strLocalName)
        {
            string functionReturnValue = "";
            string strRet;
            int lngLen = 0, lngRtn;

            //The GetConnection function retrieves the name of the network resource
            //associated with a local device. This device will have previously been
            //redirected and is still connection.

            //Initial call - Set the max return length and a buffer to recieve it.

            do
            {
                // The first pass uses a zero-length buffer on purpose. The call then fails with
                // 234 and sets lngLen to the size needed, and the next pass allocates that size.
                strRet = new string((char)0, lngLen);
                lngRtn = WNetGetConnection(ref strLocalName, ref strRet, ref lngLen);

                // If there was a buffer overflow, the API will return the needed size in lngLen.
            } while (lngRtn == dhcErrorMoreData);

            //If there is no error, then trim the return string - otherwise return a "blank" string
            if (lngRtn == dhcNoError)
            {
                // Anything other than success leaves the result as an empty string.
                functionReturnValue = TrimNull(strRet);
            }

            return functionReturnValue;
        }

        private string GetNetUserName([Optional, DefaultParameterValue(null)] ref object strLocalName)
        {
            string functionReturnValue = "";

            string strRet;
            int lngLen = 0, lngRtn;

            // * handle optional arguments
            if (Information.IsNothing(strLocalName))
            {
                // A null local name makes WNetGetUser return the current default user name instead
                // of the user behind a connection.
                strLocalName = null;
            }

            //The GetUser function retrieves the current default user name or the user name used
            //to establish a network connection. Use the lpAccessName parameter to specify a local
            //resource, such as a drive letter. The function then returns the name
            //of the user who made that connection. You must be currently logged onto the
            //network to use this function.

            do
            {
                strRet = new string((char)0, lngLen);

                // A copy is needed because the ref parameter is typed object, while the API takes
                // a string by reference.
                string temp_refparam = Conversions.ToString(strLocalName);
                lngRtn = WNetGetUser(ref temp_refparam, ref strRet, ref lngLen);
                // If there is an overflow, the Net API returns the needed size in lngLen.
            } while (lngRtn == dhcErrorMoreData);

            //Trim the return string - return a "blank" string in case of a failue.
            if (lngRtn == dhcNoError)
            {
                functionReturnValue = TrimNull(strRet);
            }

            return functionReturnValue;
        }

        public string GetComputerName()
        {
            //Returns the local machine's computername

            string functionReturnValue = "";

            // The 15-character NetBIOS limit plus one for the terminating null gives a
            // 16-character buffer. On return, lngLen holds the number of characters copied.
            int lngLen = dhcMaxComputernameLength + 1;
            int lngRtn;
            string strBuffer = new string((char)0, lngLen);

            //If the buffer is too small, the call is repeated with the size the API reports.
            //WGetComputerNameEx receives both NetBIOS and DNS names
            const int ComputerNameDnsHostname = 1;
            lngRtn = WGetComputerNameEx(ComputerNameDnsHostname, ref strBuffer, ref lngLen);
            if (lngRtn == 0 && lngLen > strBuffer.Length)
            {
                strBuffer = new string((char)0, lngLen);
                lngRtn = WGetComputerNameEx(ComputerNameDnsHostname, ref strBuffer, ref lngLen);
            }

            // If there was an error returned, return blank string
            if (lngRtn != dhcNoError)
            {
                // The result is cut to the length the API reported, so the null padding is
                // dropped.
                functionReturnValue = Strings.Left(strBuffer, lngLen);
            }

            return functionReturnValue;
        }

        private bool SetComputerName(ref string strComputerName)
        {
            int lngRtn = WSetComputerName(ref strComputerName);
            // SetComputerNameA returns nonzero on success, so nonzero maps to true.
            return lngRtn != 0;
        }

        private string TrimNull(string strValue)
        {
            //***** Returns string without trailing nulls.

            //NOTE: INSTR() is a Visual Basic function

            string functionReturnValue = default(string);
            short intPos;

            // InStr is 1-based, so a position of 1 means the string starts with a null, and 0
            // means no null was found.
            intPos = (short)Strings.InStr(strValue, "\0", vb.CompareMethod.Binary);

            //If intPost = 0 then no nulls were found in the string.
            //If intPos = 1 then it is an emty string
            //If intPos > 1 then cut off the string at the null character.
            switch (intPos)
            {
                case 0:
                    functionReturnValue = strValue;
                    break;
                case 1:
                    functionReturnValue = "";
                    break;
                case var @case when @case > 1:
                    // Keeps everything before the first null. For example, "ab\0\0" becomes "ab".
                    functionReturnValue = Strings.Left(strValue, intPos - 1);
                    break;
            }

            return functionReturnValue;
        }

    }

}
