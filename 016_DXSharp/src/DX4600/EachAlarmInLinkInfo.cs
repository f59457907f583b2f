/*
 * Holds two Int32 fields, AlarmOut and Camera, describing the links of one alarm input.
 */
using System;
namespace DXSharp.DX4600
{
    public struct EachAlarmInLinkInfo
    {
        public Int32 AlarmOut;
        public Int32 Camera;
    }

    
}
