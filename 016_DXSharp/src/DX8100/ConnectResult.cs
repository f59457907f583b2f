/*
 * Connection outcomes numbered 1 to 4; 0 is not a member.
 */
namespace DXSharp.DX8100
{
    public enum ConnectResult : int
    {
        DXSDK_NET_CONNECTED = 1,
        DXSDK_NET_CONNECT_FAIL = 2,
        DXSDK_NET_OVER_CONNECTION = 3,
        DXSDK_NET_SETUP_SYNC_FAIL = 4
    }
}
