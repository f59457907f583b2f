/*
 * Connects a DataPoint source to its TD host and turns what the host returns into the program's
 * data types: channel types, fields, filters, channels, transactions, counts and typed field
 * values. Every query goes through TDHost, which opens the connection on first use or after
 * Close/Dispose has cleared it, so callers need not call Open first. The four collections are
 * loaded from the host on first access and cleared together by Dispose, so the next access reloads
 * them. Methods return empty arrays, zero or null when their channel or field is null, their time
 * range is reversed or no host is available. Counting, display and field-value methods also log
 * host errors and return empty results, while the paging and item methods let host errors reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Integral.ErrorHandler;
using Integral.Common.Net;
using Integral.Common.Utility;
using GardaRia.ServiceReferences.TD;
using Equations;

namespace ObraNia.Sources
{
    /// <summary>
    /// The connection to the DataPoint TD Host.
    /// </summary>
    class DataPointConnection : IDisposable
    {
        /// <summary>
        /// Supplies the IP address and port for Open and the error messages, and is handed to every
        /// channel type, field, filter, channel and transaction this connection creates.
        /// </summary>
        private DataPointSource _source;
        /// <summary>
        /// Null until Open succeeds and again after Dispose; TDHost reopens whenever it finds it
        /// null.
        /// </summary>
        private ITDHost _host;

        /// <summary>
        /// Cache filled together with _fields by UpdateDataChannelTypesAndFields; null means not
        /// yet loaded.
        /// </summary>
        private DataChannelTypeCollection _channelTypes;
        /// <summary>
        /// Cache of every field of every device type, loaded in the same pass as _channelTypes.
        /// </summary>
        private DataFieldCollection _fields;
        /// <summary>
        /// Cache of the host's device type filters, loaded by UpdateDataFilters on first access.
        /// </summary>
        private DataFilterCollection _filters;
        /// <summary>
        /// Cache of one channel per host device, loaded by UpdateDataChannels on first access.
        /// </summary>
        private DataChannelCollection _channels;

        /// <summary>
        /// Constructs a DataPoint source connection.
        /// </summary>
        /// <param name="source">The <see cref="DataPointSource"/></param>.
        public DataPointConnection(DataPointSource source)
        {
            // A connection cannot be built without its source, because Open reads the address and
            // port from it.
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }
            _source = source;
        }

        #region IDisposable Members
        /// <summary>
        /// Disposes all resources.
        /// </summary>
        public void Dispose()
        {
            // Dropping the host reference is enough for TDHost to reconnect on next use.
            if (null != _host)
            {
                _host = null;
            }
            // Clearing the caches makes the next property access reload them from the host rather
            // than serve stale data.
            _channels = null;
            _channelTypes = null;
            _fields = null;
            _filters = null;
        }

        #endregion

        /// <summary>
        /// Close the connection to the TD host.
        /// </summary>
        public void Close()
        {
            // Close and Dispose are the same operation, so a closed connection reopens on the next
            // query.
            this.Dispose();
        }

        /// <summary>
        /// Open the connection to the TD host.
        /// </summary>
        /// <returns>True if a connection can be established.</returns>
        public bool Open()
        {
            // Cleared first so that a failed attempt leaves no earlier host behind for TDHost to
            // use.
            _host = null;
            if (null != _source)
            {
                try
                {
                    _host = GardaRia.ServiceReferences.TD.ConnectionHelpers.ConnectToTDHost(_source.IPAddress, _source.Port);
                    if (null != _host)
                    {
                        // A round trip to the host, with its result ignored, so that a host that
                        // cannot answer fails here rather than in a later query.
                        _host.GetServerVersion();
                    }
                }
                catch (Exception ex)
                {
                    // Any connection or version error is passed on to the caller; TDHost does not
                    // catch it either.
                    throw ex;
                }

                // Returns false only when the connect helper gave back null; errors surface as
                // exceptions instead.
                if (null == _host)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every query uses this property, so the first query after construction or Dispose opens
        /// the connection.
        /// </summary>
        internal ITDHost TDHost
        {
            get
            {
                if (null == _host)
                {
                    this.Open();
                }
                return _host;
            }
        }

        /// <summary>
        /// Shares its loader with Fields, so reading either one fills both caches.
        /// </summary>
        internal DataChannelTypeCollection DataChannelTypes
        {
            get
            {
                if (null == _channelTypes)
                {
                    this.UpdateDataChannelTypesAndFields();
                }
                return _channelTypes;
            }
        }

        /// <summary>
        /// Reading this also loads channel types, since each field is created with its channel
        /// type.
        /// </summary>
        internal DataFieldCollection Fields
        {
            get 
            {
                if (null == _fields)
                {
                    this.UpdateDataChannelTypesAndFields();
                }
                return _fields;
            }
        }

        internal DataFilterCollection Filters
        {
            get 
            {
                if (null == _filters)
                {
                    this.UpdateDataFilters();
                }
                return _filters;
            }
        }

        internal DataChannelCollection Channels
        {
            get
            {
                if (null == _channels)
                {
                    this.UpdateDataChannels();
                }
                return _channels;
            }
        }

        /// <summary>
        /// Builds a fresh collection from the types the host reports for the named computer,
        /// keeping only those already known by ID in DataChannelTypes; an unknown ID is left out,
        /// and without a host the result is empty.
        /// </summary>
        internal DataChannelTypeCollection GetDataChannelTypesByDriverManager(string name)
        {
            List<IDataChannelType> result = new List<IDataChannelType>();
            ITDHost host = this.TDHost;
            if (null != host)
            {
                DeviceType[] types = host.GetDeviceTypesByComputer(name);
                foreach (DeviceType dt in types)
                {
                    // Reuses the cached channel type object instead of wrapping the host's
                    // DeviceType again, so the result compares equal to the cached entries.
                    IDataChannelType channelType = this.DataChannelTypes.FindByID(dt.Id);
                    if (null != channelType)
                    {
                        result.Add(channelType);
                    }
                }
            }
            return new DataChannelTypeCollection(result);
        }

        /// <summary>
        /// Both biases are set to 0 before the host call, so without a host the caller gets zero
        /// offsets.
        /// </summary>
        internal void GetTimeZoneBiasValues(DateTime gmtTime, out int timeZoneBias, out int daylightSavingsBias)
        {
            timeZoneBias = 0;
            daylightSavingsBias = 0;

            ITDHost host = this.TDHost;
            if (null != host)
            {
                // The host takes the time last, after its two out parameters.
                host.GetTimeZoneBiasValues(out timeZoneBias, out daylightSavingsBias, gmtTime);
            }
        }

        /// <summary>
        /// Asks the host for at most one item dated anywhere from the start of year 1800 to the end
        /// of year 9999 and returns the ID of the last item in the reply; 0 means a null channel,
        /// no host or no items.
        /// </summary>
        internal long GetMostRecentTransactionItemId(DataPointDataChannel channel)
        {
            if (null == channel)
            {
                return 0;
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                TransactionItem[] items = host.GetTransactionItemsByDate(channel.Id, new DateTime(1800, 1, 1), new DateTime(9999, 12, 31), 1);
                if (items.Length > 0)
                {
                    return items[items.Length - 1].ID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Wraps each item the host returns after lastTransactionItemID in a DataTransactionItem
        /// tied to the channel, keeping the host's order.
        /// </summary>
        internal DataTransactionItemCollection GetTransactionItemsSinceLastID(DataPointDataChannel channel, long lastTransactionItemID)
        {
            if (null == channel)
            {
                return new DataTransactionItemCollection();
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                TransactionItem[] items = host.GetTransactionItemsSinceLastID(channel.Id, lastTransactionItemID);
                DataTransactionItemCollection result = new DataTransactionItemCollection(items.Length);
                DataTransactionItem dti = null;
                foreach (TransactionItem item in items)
                {
                    dti = new DataTransactionItem(channel, item);
                    result.Add(dti);
                }
                return result;
            }
            return new DataTransactionItemCollection();
        }

        /// <summary>
        /// Keeps only the last max items of the host's reply, in their original order: walking
        /// backwards and inserting at index 0, 5 items with max 3 yields items 2, 3 and 4; a max of
        /// 0 or less yields an empty collection.
        /// </summary>
        internal DataTransactionItemCollection GetTransactionItemsByDate(DataPointDataChannel channel, DateTime start, DateTime end, int max)
        {
            if (null == channel)
            {
                return new DataTransactionItemCollection();
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                TransactionItem[] items = host.GetTransactionItemsByDate(channel.Id, start, end, max);
                DataTransactionItemCollection result = new DataTransactionItemCollection(items.Length);
                DataTransactionItem dti = null;
                for (int i = items.Length - 1; i >= 0; i--)
                {
                    // items.Length - i is how many items have been taken including this one, so
                    // the loop stops once taking it would exceed max.
                    if ((items.Length - i) > max)
                    {
                        break;
                    }
                    dti = new DataTransactionItem(channel, items[i]);
                    result.Insert(0, dti);
                }
                return result;
            }
            return new DataTransactionItemCollection();
        }

        /// <summary>
        /// Returns null when no host is available; otherwise the host's transaction is wrapped with
        /// this connection's source.
        /// </summary>
        internal DataTransaction GetTransactionByID(Int64 transactionID)
        {
            ITDHost host = this.TDHost;
            if (null != host)
            {
                Transaction transaction = host.GetTransactionByID(transactionID);
                return new DataTransaction(_source, transaction);
            }
            return null;
        }

        /// <summary>
        /// pageNumber and pageSize go to the host by reference, so the caller sees any values the
        /// host changes, and count receives the host's total; results are sorted newest first by
        /// transaction date.
        /// </summary>
        internal DataTransaction[] GetTransactionsByDate(DataPointDataChannel channel, DateTime start, DateTime end, ref int pageNumber, ref int pageSize, out int count)
        {
            count = 0;
            if (null == channel)
            {
                return new DataTransaction[0];
            }

            // A range whose end equals its start is still sent to the host here, unlike the count
            // methods, which return 0 for it.
            if (end < start)
            {
                return new DataTransaction[0];
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                Transaction[] transactions = host.GetTransactionsByDate(channel.Id, start, end, SearchSortOptions.TransactionDateDescending, false,
                    ref pageSize, ref pageNumber, out count);
                return GetTransactions(transactions);
            }
            return new DataTransaction[0];
        }

        /// <summary>
        /// Same paging contract as GetTransactionsByDate, but the equation is translated to XML
        /// criteria for the host.
        /// </summary>
        internal DataTransaction[] GetTransactionsByQuery(DataPointDataChannel channel, Equation query, DateTime start, DateTime end, ref int pageNumber, ref int pageSize, out int count)
        {
            count = 0;
            if (null == channel)
            {
                return new DataTransaction[0];
            }

            if (end < start)
            {
                return new DataTransaction[0];
            }

            // With no query the host receives an empty criteria string.
            string criteria = String.Empty;
            if (null != query)
            {
                criteria = Equations.Translators.XMLTranslator.Instance.Translate(query);
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                Transaction[] transactions = host.GetTransactionsByEquation(channel.Id, criteria, start, end, SearchSortOptions.TransactionDateDescending, false,
                    ref pageSize, ref pageNumber, out count);
                return GetTransactions(transactions);
            }
            return new DataTransaction[0];
        }

        /// <summary>
        /// Same paging contract as GetTransactionsByDate, but the host applies the stored filter
        /// with this ID.
        /// </summary>
        internal DataTransaction[] GetTransactionsByFilter(DataPointDataChannel channel, DataPointFilter filter, DateTime start, DateTime end, ref int pageNumber, ref int pageSize, out int count)
        {
            count = 0;
            if (null == channel)
            {
                return new DataTransaction[0];
            }

            if (end < start)
            {
                return new DataTransaction[0];
            }

            // With no filter the host receives Guid.Empty as the filter ID.
            Guid filterID = Guid.Empty;
            if (null != filter)
            {
                filterID = filter.Id;
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                Transaction[] transactions = host.GetTransactionsByFilter(channel.Id, filterID, start, end, SearchSortOptions.TransactionDateDescending, false,
                    ref pageSize, ref pageNumber, out count);
                return GetTransactions(transactions);
            }
            return new DataTransaction[0];
        }

        /// <summary>
        /// Shared by the paging and change methods to wrap each host Transaction with this source;
        /// a null reply becomes an empty array.
        /// </summary>
        private DataTransaction[] GetTransactions(Transaction[] transactions)
        {
            if (null == transactions)
            {
                return new DataTransaction[0];
            }

            List<DataTransaction> results = new List<DataTransaction>(transactions.Length);
            foreach (Transaction trans in transactions)
            {
                results.Add(new DataTransaction(_source, trans));
            }
            return results.ToArray();
        }


        /// <summary>
        /// Returns 0 for a null channel, a range with end at or before start, no host, or a host
        /// error; a zero result therefore does not prove the window is empty.
        /// </summary>
        internal int GetTransactionCountByDate(DataPointDataChannel channel, DateTime start, DateTime end)
        {
            if (null == channel)
            {
                return 0;
            }

            if (end <= start)
            {
                return 0;
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    return host.GetTransactionCountByDate(channel.Id, start, end);
                }
                catch (Exception ex)
                {
                    // The failure is only logged with the host address, and the method falls
                    // through to return 0.
                    ErrorDebug.DebugMsg("GetTransactionCountByDate failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts by equation: the query is translated to XML criteria, or an empty string when
        /// null; errors are logged and give 0.
        /// </summary>
        internal int GetTransactionCountByQuery(DataPointDataChannel channel, Equation query, DateTime start, DateTime end)
        {
            if (null == channel)
            {
                return 0;
            }

            if (end <= start)
            {
                return 0;
            }

            // Translated the same way as in GetTransactionsByQuery, so counts and pages match for
            // the same query.
            string criteria = String.Empty;
            if (null != query)
            {
                criteria = Equations.Translators.XMLTranslator.Instance.Translate(query);
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    return host.GetTransactionCountByEquation(channel.Id, criteria, start, end);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetTransactionCountByQuery failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts with a stored filter; a null filter sends Guid.Empty, and errors are logged and
        /// give 0.
        /// </summary>
        internal int GetTransactionCountByFilter(DataPointDataChannel channel, DataPointFilter filter, DateTime start, DateTime end)
        {
            if (null == channel)
            {
                return 0;
            }

            if (end <= start)
            {
                return 0;
            }

            Guid filterID = Guid.Empty;
            if (null != filter)
            {
                filterID = filter.Id;
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    return host.GetTransactionCountByFilter(channel.Id, filterID, start, end);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetTransactionCountByFilter failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// Passes showDeleted straight to the host; on a host error or without a host the caller
        /// gets an empty array.
        /// </summary>
        internal OSDCountDisplay[] GetOSDCountDisplays(bool showDeleted)
        {
            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    return host.GetOSDCountDisplays(showDeleted);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetOSDCountDisplays failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new OSDCountDisplay[0];
        }

        /// <summary>
        /// Resolves the given address before the host call and passes both the resolved string and
        /// the original value with the port; resolution or host errors are logged and give an empty
        /// array.
        /// </summary>
        internal OSDCountDisplay[] GetOSDCountDisplayByCamera(int cameraNumber, string digitalSentryIpAddress, int digitalSentryIpPort)
        {
            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    // Starts empty so that the host still gets a string if the resolver leaves it
                    // unchanged.
                    string ipAddress = String.Empty;
                    IPAddress ip;
                    NetworkUtility.DnsResolve(digitalSentryIpAddress, out ip, out ipAddress);
                    return host.GetOSDCountDisplayByCamera(cameraNumber, ipAddress, digitalSentryIpAddress, digitalSentryIpPort);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetOSDCountDisplayByCamera failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new OSDCountDisplay[0];
        }


        #region Field Values

        /// <summary>
        /// Asks the host for up to max recent values of the field as strings and converts them to
        /// the field's data type; a null field, no host or an error gives an empty string array.
        /// </summary>
        internal Array GetFieldValuesRecent(DataPointField field, int max)
        {
            if (null == field)
            {
                return new string[0];
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    string[] result = host.GetFieldValuesRecent(field.Id, max);
                    return this.ConvertArray(result, field.DataType);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetFieldValuesRecent failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Same as GetFieldValuesRecent but limited to one channel's device, so both the channel
        /// and field IDs go to the host.
        /// </summary>
        internal Array GetFieldValuesByDeviceRecent(DataPointDataChannel channel, DataPointField field, int max)
        {
            if (null == channel)
            {
                return new string[0];
            }

            if (null == field)
            {
                return new string[0];
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    string[] result = host.GetFieldValuesByDeviceRecent(channel.Id, field.Id, max);
                    return this.ConvertArray(result, field.DataType);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetFieldValuesByDeviceRecent failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Returns every value the host reports for the date range, converted without a count
        /// limit.
        /// </summary>
        internal Array GetFieldValuesDate(DataPointField field, DateTime start, DateTime end)
        {
            if (null == field)
            {
                return new string[0];
            }

            if (end < start)
            {
                return new string[0];
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    string[] result = host.GetFieldValuesDateRange(field.Id, start, end);
                    return this.ConvertArray(result, field.DataType);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetFieldValuesDate failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Same host call as the overload without max; the limit is applied only during conversion,
        /// after all values have been fetched.
        /// </summary>
        internal Array GetFieldValuesDate(DataPointField field, DateTime start, DateTime end, int max)
        {
            if (null == field)
            {
                return new string[0];
            }

            if (end < start)
            {
                return new string[0];
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    string[] result = host.GetFieldValuesDateRange(field.Id, start, end);
                    // The max passed here decides how many converted values come back.
                    return this.ConvertArray(result, field.DataType, max);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetFieldValuesDate failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Per-device version of GetFieldValuesDate, converting everything the host returns.
        /// </summary>
        internal Array GetFieldValuesByDeviceDate(DataPointDataChannel channel, DataPointField field, DateTime start, DateTime end)
        {
            if (null == channel)
            {
                return new string[0];
            }

            if (null == field)
            {
                return new string[0];
            }

            if (end < start)
            {
                return new string[0];
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    string[] result = host.GetFieldValuesByDeviceDateRange(channel.Id, field.Id, start, end);
                    return this.ConvertArray(result, field.DataType);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetFieldValuesByDeviceDate failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Per-device version with max applied during conversion, as in the single-field overload.
        /// </summary>
        internal Array GetFieldValuesByDeviceDate(DataPointDataChannel channel, DataPointField field, DateTime start, DateTime end, int max)
        {
            if (null == channel)
            {
                return new string[0];
            }

            if (null == field)
            {
                return new string[0];
            }

            if (end < start)
            {
                return new string[0];
            }

            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    string[] result = host.GetFieldValuesByDeviceDateRange(channel.Id, field.Id, start, end);
                    return this.ConvertArray(result, field.DataType, max);
                }
                catch (Exception ex)
                {
                    ErrorDebug.DebugMsg("GetFieldValuesByDeviceDate failed on [{0}]. {1}", _source.IPAddress, ex.Message);
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Converts the whole array by using its own length as the limit.
        /// </summary>
        private Array ConvertArray(string[] values, DataFieldType type)
        {
            if (null == values)
            {
                return new string[0];
            }
            return this.ConvertArray(values, type, values.Length);
        }

        /// <summary>
        /// Returns a typed array of the first min(length, max) values: 10 strings with max 4 give 4
        /// elements.
        /// </summary>
        private Array ConvertArray(string[] values, DataFieldType type, int max)
        {
            if (null == values)
            {
                return new string[0];
            }
            // A max larger than the reply simply keeps every value.
            int count = Math.Min(values.Length, max);
            switch (type)
            {
            case DataFieldType.Currency:
                decimal[] vc = new decimal[count];
                decimal tc;
                for (int i = 0; i < count; i++)
                {
                    // TryParse uses the current culture; a value that fails to parse leaves the
                    // element at its default, 0 here, so the array keeps its positions.
                    if (decimal.TryParse(values[i], out tc))
                    {
                        vc[i] = tc;
                    }
                }
                return vc;
            case DataFieldType.DateTime:
                DateTime[] vd = new DateTime[count];
                DateTime td;
                for (int i = 0; i < count; i++)
                {
                    // An unparsable date stays DateTime.MinValue in the result.
                    if (DateTime.TryParse(values[i], out td))
                    {
                        vd[i] = td;
                    }
                }
                return vd;
            case DataFieldType.Float:
                float[] vf = new float[count];
                float tf;
                for (int i = 0; i < count; i++)
                {
                    // Unparsable values stay 0.
                    if (float.TryParse(values[i], out tf))
                    {
                        vf[i] = tf;
                    }
                }
                return vf;
            case DataFieldType.Number:
                int[] vn = new int[count];
                int tn;
                for (int i = 0; i < count; i++)
                {
                    // Text that is not a valid 32-bit integer, including one too large, stays 0.
                    if (System.Int32.TryParse(values[i], out tn))
                    {
                        vn[i] = tn;
                    }
                }
                return vn;
            default:
                // Any other field type keeps the host's strings as they are.
                return values;
            }
        }
        #endregion

        #region Update Channel Types & Fields

        /// <summary>
        /// Builds both collections in one pass over the host's device types, so channel types and
        /// their fields always come from the same reply; without a host both collections end up
        /// empty rather than null.
        /// </summary>
        private void UpdateDataChannelTypesAndFields()
        {
            List<IDataChannelType> channelTypes = new List<IDataChannelType>();
            List<IDataField> fields = new List<IDataField>();
            ITDHost host = this.TDHost;
            if (null != host)
            {
                // Update the device types.
                DeviceType[] deviceTypes = host.GetDeviceTypes();
                if (null != deviceTypes)
                {
                    foreach (DeviceType dt in deviceTypes)
                    {
                        // create the channel type
                        DataPointChannelType dct = new DataPointChannelType(_source, dt);
                        // Contains relies on DataPointChannelType.Equals, so a second device type
                        // with the same source and ID is not added twice.
                        if (!channelTypes.Contains(dct))
                        {
                            channelTypes.Add(dct);
                        }

                        if (null != dt.Fields)
                        {
                            foreach (GardaRia.ServiceReferences.TD.Field field in dt.Fields)
                            {
                                // Fields are tied to the newly created channel type even when an
                                // equal one was already listed.
                                IDataField dataField = new DataPointField(_source, dct, field);
                                // Duplicates are dropped using the field type's own equality.
                                if (!fields.Contains(dataField))
                                {
                                    fields.Add(dataField);
                                }
                            }
                        }

                    } // foreach device type
                } // if has device types
            } // if host

            // Build the provider collections
            _channelTypes = new DataChannelTypeCollection(channelTypes);
            // Assigning both caches ends the null state that made DataChannelTypes and Fields call
            // this loader.
            _fields = new DataFieldCollection(fields);
        }
        #endregion

        #region Update Filters
        /// <summary>
        /// Wraps every device type filter the host reports; without a host the cache becomes an
        /// empty collection, so it is not reloaded until Dispose.
        /// </summary>
        private void UpdateDataFilters()
        {
            List<IDataFilter> filters = new List<IDataFilter>();

            ITDHost host = this.TDHost;
            if (null != host)
            {
                // Update the device type filters.
                DeviceTypeFilter[] deviceTypeFilters = host.GetDeviceTypeFilters();
                if (null != deviceTypeFilters)
                {
                    foreach (DeviceTypeFilter dtf in deviceTypeFilters)
                    {
                        filters.Add(new DataPointFilter(_source, dtf));
                    } // foreach device type filter
                } // if device type filters
            } // if host

            // Build the provider collection
            _filters = new DataFilterCollection(filters);
        }
        #endregion

        #region Update Channels
        /// <summary>
        /// Creates one channel per host device; each channel's constructor looks up its channel
        /// type through the source's connection, which can load the channel type cache too.
        /// </summary>
        private void UpdateDataChannels()
        {
            List<IDataChannel> channels = new List<IDataChannel>();
            ITDHost host = this.TDHost;
            if (null != host)
            {
                // Update the devices.
                Device[] devices = null;
                try
                {
                	// Unlike the type and filter loaders, a failure here is caught so the channel
                	// cache becomes empty instead of the error reaching the caller.
                	devices = host.GetDevices();
                }
                catch (Exception ex)
                {
                	ErrorDebug.DebugMsg("host.GetDevices() failed " + ex.ToString());
                    devices = null;
                }
                if (null != devices)
                {
                    foreach (Device d in devices)
                    {
                        // create the channel
                        DataPointDataChannel dc = new DataPointDataChannel(_source, d);
                        // No duplicate check is made here, unlike channel types and fields.
                        channels.Add(dc);
                    } // foreach device
                } // if has devices
            } // if host

            // Build the provider collections
            _channels = new DataChannelCollection(channels);
        }
        #endregion

        /// <summary>
        /// A query to determine if there have been any updates on the TD host.
        /// </summary>
        /// <param name="channel">Optional channel identifier.</param>
        /// <param name="since">Updated since this time.</param>
        /// <param name="unclearedOnly">Indicates only uncleared transactions should be returned.</param>
        /// <param name="alarmedOnly">Indicates only alarmed transactions should be returned.</param>
        /// <param name="severity">Minimum severity level.</param>
        /// <returns>True if changes were determined.</returns>
        internal bool CheckForChanges(DataPointDataChannel channel, DateTime since, bool unclearedOnly, bool alarmedOnly, int severity)
        {
            // A null channel is sent to the host as Guid.Empty.
            Guid channelId = Guid.Empty;
            if (null != channel)
            {
                channelId = channel.Id;
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                try
                {
                    // Any exception, including a failed reconnect, is swallowed and reported as
                    // false, so false also covers an unreachable host.
                    return host.CheckForTransactionUpdateSinceLast(channelId, unclearedOnly, alarmedOnly, severity, since);
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Gets all the changed transactions since the specified time.
        /// </summary>
        /// <param name="channel">Optional channel identifier.</param>
        /// <param name="upto">The time passed to the TD host for the update query.</param>
        /// <param name="unclearedOnly">Indicates only uncleared transactions should be returned.</param>
        /// <param name="alarmedOnly">Indicates only alarmed transactions should be returned.</param>
        /// <param name="severity">Minimum severity level.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="pageSize">The number of items per page.</param>
        /// <param name="count">The number of total items.</param>
        /// <returns>The <see cref="DataTransaction"/> collection of updates.</returns>
        internal DataTransaction[] GetChanges(DataPointDataChannel channel, DateTime upto, bool unclearedOnly, bool alarmedOnly, int severity, ref int pageNumber, ref int pageSize, out int count)
        {
            count = 0;
            // A null channel is sent as Guid.Empty, as in CheckForChanges.
            Guid channelId = Guid.Empty;
            if (null != channel)
            {
                channelId = channel.Id;
            }
            ITDHost host = this.TDHost;
            if (null != host)
            {
                // Newest-first paging as in the date and query methods, but host errors are not
                // caught here.
                Transaction[] transactions = host.GetTransactionsUpdatedSinceLast(channelId, unclearedOnly, alarmedOnly, severity, upto, 
                    SearchSortOptions.TransactionDateDescending, ref pageSize, ref pageNumber, out count);
                return GetTransactions(transactions);
            }
            return new DataTransaction[0];
        }
    }
}
