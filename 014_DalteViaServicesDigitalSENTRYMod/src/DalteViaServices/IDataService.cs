using System;

namespace DalteViaServices
{
    /// <summary>A service over one recorder's database.</summary>
    public interface IDataService
    {
        bool Authenticated { get; }
        Version DatabaseVersion { get; }
        string ServerAddress { get; }
        bool UseWindowsAuthentication { get; }
        /// <summary>
        /// The only member that writes. All other members are read-only properties.
        /// </summary>
        void SaveChanges();
    }
}
