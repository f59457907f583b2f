/*
 * Plain holder for one discovered server's connection details; every property is set
 * independently, and ToString returns an empty string.
 */
namespace Integral.Common.Net
{
    public class NetworkSystem
    {
        public bool AutoConnect { get; set; }
        public string ServerName { get; set; }
        public string InstanceName { get; set; }
        public string IP { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public override string ToString()
        {
            return string.Empty;
        }

    }   //end of class
}   //end of namespace
