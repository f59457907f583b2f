using System;

namespace DalteViaServices
{
    /// <summary>Hands out data services per type, host and login.</summary>
    public interface IDataServiceFactory
    {
        /// <summary>The shared, authenticated service for these values, or null.</summary>
        T GetOrCreateDataService<T>(String hostnameOrIpAddress, String userName, String password, Boolean useWindowsAuth = false) where T : DataService;

        /// <summary>A new service the caller owns.</summary>
        T CreateDataService<T>(String hostnameOrIpAddress, String userName, String password, Boolean useWindowsAuth = false) where T : DataService;
    }
}
