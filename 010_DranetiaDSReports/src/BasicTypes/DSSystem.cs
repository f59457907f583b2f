using System;
using System.Net;

namespace Dranetia.DSReports.BasicTypes
{
    /// <summary>
    /// Connection details for one recorder.
    /// </summary>
    internal class DSSystem
    {
        /// <summary>
        /// The system's IP Address
        /// </summary>
        public IPAddress IPAddress { get; set; }

        /// <summary>
        /// The username used to login to the system
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The password associated with the username
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The friendly name of the system that was chosen when discovering this system
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The flag indicating whether Windows authentication is used to login
        /// </summary>
        public bool UseWinAuth { get; set; }

        public DSSystem()
        {
            // IPAddress.None marks the address as unset, and IsValid rejects it.
            IPAddress = IPAddress.None;
            Username = string.Empty;
            Password = string.Empty;
            Name = string.Empty;
        }

        /// <summary>
        /// Copies every field; the IPAddress object is shared, not duplicated. Throws on null.
        /// </summary>
        public DSSystem(DSSystem dsSystem)
        {
            if (dsSystem == null)
            {
                throw new ArgumentNullException("DS System can't be null");
            }

            IPAddress = dsSystem.IPAddress;
            Username = dsSystem.Username;
            Password = dsSystem.Password;
            UseWinAuth = dsSystem.UseWinAuth;
            Name = dsSystem.Name;
        }

        public bool IsValid
        {
            get 
            {
                // empty username can only be used when the option for Windows authentication is enabled
                var validSystem = IPAddress != System.Net.IPAddress.None;
                validSystem = validSystem && (UseWinAuth || Username != string.Empty);
                // A password is required only when Windows authentication is not used.
                validSystem = validSystem && (UseWinAuth || Password != string.Empty);
                validSystem = validSystem && Name != string.Empty;

                return validSystem; 
            }
        }

        /// <summary>
        /// Hash and equality use only the IP address text. Two systems with the same address but
        /// different credentials or names count as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return IPAddress.ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is DSSystem))
            {
                return false;
            }

            return obj.GetHashCode() == GetHashCode();
        }

        public static bool operator ==(DSSystem obj1, DSSystem obj2)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (ReferenceEquals(obj1, null))
            {
                return ReferenceEquals(obj2, null);
            }

            return obj1.Equals(obj2);
        }

        public static bool operator !=(DSSystem obj1, DSSystem obj2)
        {
            return !(obj1 == obj2);
        }
    }
}
