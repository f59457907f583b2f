/*
 * Connection and login outcomes, implicitly numbered 0 to 3 as a 32-bit int.
 */
namespace DXSharp.DX4600
{
    public enum NetStatus: int // enum NET_STATUS
    {
        NET_CONNECTED,
        NET_CONNECT_FAIL,
        NET_LOGIN_SUCCESS,
        NET_LOGIN_FAIL
    }
}
