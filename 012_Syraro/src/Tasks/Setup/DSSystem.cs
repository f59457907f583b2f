/*
 * Holds the connection details for one DS system, and IsValid requires all four fields to be
 * non-empty. The IP setter normalises its input. A loopback address is replaced with the local
 * host's first IPv4 address. Text that does not parse as an address is resolved as a host name to
 * its first IPv4 address. The password is stored only in encrypted form.
 */
using System;
using System.Net;
using System.Linq;

namespace Syraro.Tasks.Setup
{
    internal class DSSystem
    {
        private string _encryptedPw = string.Empty;
        private string _ip = string.Empty;

        public DSSystem()
        {
            IP = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            SystemName = string.Empty;
        }

        public string IP
        {
            get
            {
                return _ip;
            }
            set
            {
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        var addrssString = string.Empty;

                        if (!IPAddress.IsLoopback(IPAddress.Parse(value)))
                        {
                            _ip = value;
                        }
                        else
                        {
                            string hostName = Dns.GetHostName();
                            var ipV4AddressList = Dns.GetHostEntry(hostName).AddressList.Where(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                            // If the local host has no IPv4 address, _ip keeps its previous value.
                            if(ipV4AddressList.Count() > 0)
                                _ip = ipV4AddressList.First().ToString();

                        }
                        
                    }
                    else
                    {
                        // Null or empty input is stored as given, clearing the address.
                        _ip = value;
                    }
                }
                catch (Exception)
                {
                    //try converting the host name to ip
                    try
                    {
                        var ipV4HostEntryAddrssList = Dns.GetHostEntry(value).AddressList.Where(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);

                        if(ipV4HostEntryAddrssList.Count() > 0)
                            _ip = ipV4HostEntryAddrssList.First().ToString();
                    }
                    catch (Exception)
                    {
                        // An unresolvable host name leaves the previous value in place.
                    }

                }
            }
        }

        public string UserName { get; set; }

        public bool IsValid
        {
            get
            {
                bool ret = true;
                ret = ret && IP != string.Empty;
                ret = ret && UserName != string.Empty;
                ret = ret && Password != string.Empty;
                ret = ret && SystemName != string.Empty;
                return ret;
            }
        }

        public string SystemName { get; set; }

        public string Password
        {
            get
            {
                // Returns the encrypted text rather than the value that was set; SaveXml writes
                // this form.
                return _encryptedPw;
            }
            set
            {
                _encryptedPw = Dranetia.DSReports.Crypto.Encrypt(value, Dranetia.DSReports.Crypto.PASSWORD);
            }
        }
    }
}
