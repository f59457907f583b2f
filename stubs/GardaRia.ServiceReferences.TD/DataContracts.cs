// Stands in for the data contracts of the transaction-data host's WCF proxy: what the host
// returns for devices, device types and their fields, filters, transactions with their items and
// linked recorder streams, and on-screen count displays. Plain data, filled by the host; only the
// members 018 reads. Codes the client turns into its own enums (Field.Type, DeviceTypeFilter.Usage)
// travel as numbers.
using System;
using System.Runtime.Serialization;

namespace GardaRia.ServiceReferences.TD
{
    /// <summary>
    /// A device (data channel) configured on a driver manager (a computer) of the host.
    /// </summary>
    [DataContract]
    public class Device
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int DeviceTypeId { get; set; }
        [DataMember] public string DriverManagerName { get; set; }
    }

    [DataContract]
    public class DeviceType
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool IsDeviceSingleton { get; set; }
        [DataMember] public string SingletonDeviceClusterName { get; set; }
        [DataMember] public bool AggregateOnClient { get; set; }
        [DataMember] public Field[] Fields { get; set; }
    }

    [DataContract]
    public class Field
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int Type { get; set; }
        [DataMember] public int DisplayPriority { get; set; }
        [DataMember] public bool IsVisibleInLiveByDefault { get; set; }
        [DataMember] public bool IsVisibleInLive { get; set; }
        [DataMember] public bool IsVisibleInSearchSetupByDefault { get; set; }
        [DataMember] public bool IsVisibleInSearchSetup { get; set; }
        [DataMember] public bool IsVisibleInSearchResultsByDefault { get; set; }
        [DataMember] public bool IsVisibleInSearchResults { get; set; }
        [DataMember] public bool IsVisibleInExportByDefault { get; set; }
        [DataMember] public bool IsVisibleInExport { get; set; }
        [DataMember] public bool IsVisibleInSummary { get; set; }
        [DataMember] public bool IsFieldNamePrefixedInSummary { get; set; }
        [DataMember] public bool IsUsedForGrouping { get; set; }
        [DataMember] public int GroupingPriority { get; set; }
        [DataMember] public int SortOrder { get; set; }
    }

    [DataContract]
    public class DeviceTypeFilter
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int DeviceTypeId { get; set; }
        [DataMember] public string EquationXml { get; set; }
        [DataMember] public int Usage { get; set; }
    }

    [DataContract]
    public class Transaction
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public Guid DeviceGuid { get; set; }
        [DataMember] public bool Alarmed { get; set; }
        [DataMember] public int Severity { get; set; }
        [DataMember] public DateTime StartTime { get; set; }
        [DataMember] public int StartDaylightSavingsBias { get; set; }
        [DataMember] public DateTime EndTime { get; set; }
        [DataMember] public int EndDaylightSavingsBias { get; set; }
        [DataMember] public int TimeZoneBias { get; set; }
        [DataMember] public TransactionItem[] TransactionItems { get; set; }
        [DataMember] public LinkedSource[] AssociatedStreams { get; set; }
    }

    /// <summary>
    /// One line of a transaction: when (UTC) with the biases then, its text and alarm state.
    /// </summary>
    [DataContract]
    public class TransactionItem
    {
        [DataMember] public long ID { get; set; }
        [DataMember] public DateTime TimeStamp { get; set; }
        [DataMember] public int DaylightBias { get; set; }
        [DataMember] public int StandardBias { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public bool Alarmed { get; set; }
    }

    /// <summary>
    /// A recorder whose streams are linked to a transaction.
    /// </summary>
    [DataContract]
    public class LinkedSource
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string NetworkId { get; set; }
        [DataMember] public int Port { get; set; }
        [DataMember] public string SystemNetworkId { get; set; }
        [DataMember] public LinkedStream[] Streams { get; set; }
    }

    [DataContract]
    public class LinkedStream
    {
        [DataMember] public int Number { get; set; }
    }

    /// <summary>
    /// A count shown over video: its id, the overlay slot code and the label; the device whose
    /// transactions it counts, the filter applied (Guid.Empty for none), and when the count
    /// starts again (every ResetDuration, next at NextReset) if it has a reset duration.
    /// </summary>
    [DataContract]
    public class OSDCountDisplay
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public int OsdEnumId { get; set; }
        [DataMember] public string DisplayText { get; set; }
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public Guid FilterId { get; set; }
        [DataMember] public bool HasResetDuration { get; set; }
        [DataMember] public DateTime NextReset { get; set; }
        [DataMember] public TimeSpan ResetDuration { get; set; }
    }
}
