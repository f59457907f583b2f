using ObraNia.Sources;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// A connected surveillance system entry, holding its connection endpoints, credentials and
    /// live connection state.
    /// </summary>
    public interface IIntegralSystem : INotifyPropertyChanged
    {
        #region Public Properties
        /// <summary>
        /// Extra fields added by the user in the search page
        /// Key = The id of the task that added the field, Value = The value the user choose for the field
        /// </summary>
        Dictionary<Guid, string> AddedFieldValues { get; set; }
        /// <summary>
        /// Kept as a string, unlike DvrPort and TdPort, which are ints.
        /// </summary>
        string SQLPort { get; set; }
        string ServerVersion { get; set; }
        bool AutoConnect { get; set; }
        string Description { get; set; }
        bool Favorite { get; set; }
        string IpAddress { get; set; }
        bool IsDvrSystem { get; set; }
        bool AlarmPopup { get; set; }
        int DvrPort { get; set; }
        bool IsTdSystem { get; set; }
        int TdPort { get; set; }
        string LogicalGrouping { get; set; }
        string Name { get; set; }
        /// <summary>
        /// Both an encrypted and a plain password are exposed; how the implementation keeps them
        /// consistent is not defined here.
        /// </summary>
        string EncryptedPassword { get; set; }
        string Password { get; set; }
        bool HasPassword { get; }
        bool HasUsername { get; }
        string Username { get; set; }
        SystemType SystemType { get; set; }
        string LastConnected { get; set; }
        string Location { get; set; }
        string BranchNumber { get; set; }
        /// <summary>
        /// Maps a string key to a list of event ID strings used for alarms.
        /// </summary>
        Dictionary<string, List<string>> AlarmEventIDs { get; set; }
        bool UseWindowsAuth { get; set; }
        IDVRSystem DvrSystem { get; }
        ITransactionalDataSource DataSource { get; }

        /// <summary>
        /// True if the IntegralSystem is already connected, false if not <para/>
        /// Will notify on connection
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// True if the IntegralSystem is currently connecting, false if not <para/>
        /// Will notify on connection
        /// </summary>
        bool IsConnecting { get; }

        /// <summary>
        /// True if the IntegralSystem is unreachable, false if not.
        /// </summary>
        bool IsUnreachable { get; set; }

        /// <summary>
        /// The current connection status
        /// </summary>
        ConnectionState ConnectionState { get; set; }
        /// <summary>
        /// The current connection progress: 0 to 100
        /// </summary>
        int ConnectionProgress { get; set; }
        /// <summary>
        /// The current connection messsage
        /// </summary>
        string ConnectionStatus { get; set; }
        #endregion
    }
}
