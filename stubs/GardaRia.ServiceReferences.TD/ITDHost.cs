// Stands in for ITDHost of the transaction-data host's WCF proxy: the service contract the client
// calls on the TD host (devices, device types and their fields, filters, transactions and their
// items, field values, on-screen count displays, the host's time-zone biases). Only the operations
// 018 calls, with the parameters its calls pass. The host is a server and is not rebuilt here.
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace GardaRia.ServiceReferences.TD
{
    [ServiceContract]
    public interface ITDHost
    {
        [OperationContract]
        int GetServerVersion();

        [OperationContract]
        void GetTimeZoneBiasValues(out int timeZoneBias, out int daylightSavingsBias, DateTime gmtTime);

        [OperationContract]
        Device[] GetDevices();

        [OperationContract]
        DeviceType[] GetDeviceTypes();

        [OperationContract]
        DeviceType[] GetDeviceTypesByComputer(string computerName);

        [OperationContract]
        DeviceTypeFilter[] GetDeviceTypeFilters();

        [OperationContract]
        TransactionItem[] GetTransactionItemsByDate(Guid deviceId, DateTime start, DateTime end, int max);

        [OperationContract]
        TransactionItem[] GetTransactionItemsSinceLastID(Guid deviceId, long lastTransactionItemId);

        [OperationContract]
        Transaction GetTransactionByID(long transactionId);

        [OperationContract]
        Transaction[] GetTransactionsByDate(Guid deviceId, DateTime start, DateTime end, SearchSortOptions sort, bool unclearedOnly, ref int pageSize, ref int pageNumber, out int count);

        [OperationContract]
        Transaction[] GetTransactionsByEquation(Guid deviceId, string criteria, DateTime start, DateTime end, SearchSortOptions sort, bool unclearedOnly, ref int pageSize, ref int pageNumber, out int count);

        [OperationContract]
        Transaction[] GetTransactionsByFilter(Guid deviceId, Guid filterId, DateTime start, DateTime end, SearchSortOptions sort, bool unclearedOnly, ref int pageSize, ref int pageNumber, out int count);

        [OperationContract]
        Transaction[] GetTransactionsUpdatedSinceLast(Guid deviceId, bool unclearedOnly, bool alarmedOnly, int severity, DateTime upto, SearchSortOptions sort, ref int pageSize, ref int pageNumber, out int count);

        [OperationContract]
        bool CheckForTransactionUpdateSinceLast(Guid deviceId, bool unclearedOnly, bool alarmedOnly, int severity, DateTime since);

        [OperationContract]
        int GetTransactionCountByDate(Guid deviceId, DateTime start, DateTime end);

        [OperationContract]
        int GetTransactionCountByEquation(Guid deviceId, string criteria, DateTime start, DateTime end);

        [OperationContract]
        int GetTransactionCountByFilter(Guid deviceId, Guid filterId, DateTime start, DateTime end);

        [OperationContract]
        string[] GetFieldValuesRecent(int fieldId, int max);

        [OperationContract]
        string[] GetFieldValuesByDeviceRecent(Guid deviceId, int fieldId, int max);

        [OperationContract]
        string[] GetFieldValuesDateRange(int fieldId, DateTime start, DateTime end);

        [OperationContract]
        string[] GetFieldValuesByDeviceDateRange(Guid deviceId, int fieldId, DateTime start, DateTime end);

        [OperationContract]
        OSDCountDisplay[] GetOSDCountDisplays(bool showDeleted);

        [OperationContract]
        OSDCountDisplay[] GetOSDCountDisplayByCamera(int cameraNumber, string ipAddress, string digitalSentryIpAddress, int digitalSentryIpPort);
    }

    /// <summary>
    /// The order the host sorts transactions in (the values are this stand-in's own).
    /// </summary>
    [DataContract]
    public enum SearchSortOptions
    {
        [EnumMember]
        TransactionDateDescending = 0
    }
}
