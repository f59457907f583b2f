/*
 * Identifies a logged-in user by username and the IP address of the PC, with value equality over
 * both.
 */
using System;

namespace ObraNia.Sources
{
	public class SystemUser : IEquatable<SystemUser>
	{
		/// <summary>
		/// System supplied username
		/// </summary>
		public string Username { get; set; }

		/// <summary>
		/// IP Address of system (PC) this user is logged into
		/// </summary>
		public string IPAddress { get; set; }

		public SystemUser()
		{
			Username = String.Empty;
			IPAddress = String.Empty;
		}

		/// <summary>
		/// Both fields must match exactly; string.Equals(string) is ordinal, so case matters. The
		/// reference checks handle null and the same instance first.
		/// </summary>
		public bool Equals(SystemUser other)
		{
			if (Object.ReferenceEquals(other, null))
				return false;

			if (Object.ReferenceEquals(other, this))
				return true;

			bool allMatch = true;
			allMatch = allMatch && Username.Equals(other.Username);
			allMatch = allMatch && IPAddress.Equals(other.IPAddress);

			return allMatch;
		}

		/// <summary>
		/// Empty or null fields hash as 0, and the two hashes are XORed, so users that are equal
		/// always hash the same.
		/// </summary>
		public override int GetHashCode()
		{
			int hashUsername = string.IsNullOrEmpty(Username) ? 0 : Username.GetHashCode();
			int hashIPAddress = string.IsNullOrEmpty(IPAddress) ? 0 : IPAddress.GetHashCode();
			return hashUsername ^ hashIPAddress;
		}
	}
}
