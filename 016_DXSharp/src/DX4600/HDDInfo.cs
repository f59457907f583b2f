/*
 * Seven uint fields, HDDCon and HDDEvt groups of three plus NoParition, 28 bytes in sequential
 * layout.
 */
namespace DXSharp.DX4600
{
    public struct HDDInfo
    {
        public uint HDDConOverwriting;
        public uint HDDConTotal;
        public uint HDDConCurrUsage;
        public uint HDDEvtOverwriting;
        public uint HDDEvtTotal;
        public uint HDDEvtCurrUsage;
        public uint NoParition;
    }
}
