/*
 * Login outcome: 1 for success and 2 for failure; 0 is not a member.
 */
namespace DXSharp.DX8100
{
    public enum LoginResult : int
    {
        DXSDK_NET_LOGIN_SUCCESS = 1,
        DXSDK_NET_LOGIN_FAILED = 2
    }
}
