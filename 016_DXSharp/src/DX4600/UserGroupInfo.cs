/*
 * Permission set for one user group: a name of at most 23 characters, eight uint switches and two
 * 24-entry uint arrays.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public struct UserGroupInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public string GroupName;
        public uint EnableSetup;
        public uint EnableSearch;
        public uint EnableExport;
        public uint EnableAlarmoff;
        public uint EnablePtz;
        public uint EnableInstantPlay;
        public uint EnableInstantRecord;
        public uint EnablePoweroff;
        /// <summary>
        /// Both arrays must have exactly 24 elements for ByValArray marshaling to succeed.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public uint[] EnableChannel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public uint[] EnableSpotChannel;
    }
}
