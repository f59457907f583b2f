/*
 * Login roles numbered 0 to 5, with LOGOUT as 0.
 */
namespace DXSharp.DX4600
{
    public enum UserType: int 
    { 
        LOGOUT, 
        ADMINISTRATOR, 
        POWER_USER, 
        NORMAL_USER, 
        USER_GROUP, 
        GUEST
    }
}
