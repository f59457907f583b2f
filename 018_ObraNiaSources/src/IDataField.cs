using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a type of data field exposed by a <see cref="IDataChannelType"/>, such as "Cashier Name" from a point-of-sale data channel.
    /// A data field is uniquely identified by the data channel to which it belongs, and its nameKeyword.
    /// A default value string will be rendered with the key/value pairs that make up the data transaction when this field is.
    /// </summary>
    public interface IDataField
    {
        /// <summary>
        /// Gets the <see cref="IDataSource">data source</see> that exposes this <see cref="IDataField">data field</see>.
        /// From a <see cref="IDataSource">data source</see>, the most convenient way to enumerate all data fields it exposes 
        /// is to obtain all the <see cref="IDataChannelType">data channel types</see>, enumerate each one of them, and read each one of their <see cref="IDataChannelType.Fields"/> collections.
        /// </summary>
        IDataSource Source { get; }

        /// <summary>
        /// Gets the data <see cref="Name"/> of this <see cref="IDataField">data field</see>, which semantically identifies to the user the type of data 
        /// this <see cref="IDataField">data field</see> contains, such as "Cashier Name" or "Register Total."
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the <see cref="IDataChannelType">data channel type</see> of this <see cref="IDataField">data field</see>, which semantically identifies to the user the type of information to which this <see cref="IDataField">data field</see> 
        /// applies, such as "PW" to indicate a Dranetia PW weighing scale or "POS" to indicate a point-of-sale cash register.
        /// </summary>
        IDataChannelType ChannelType { get; }

        /// <summary>
        /// Gets the data <see cref="DataType"/> of this <see cref="IDataField">data field</see>, which is used to determine how <see cref="IDataField">data field</see> values are converted to alphanumeric strings.  
        /// The <see cref="IDataField.GetValues(int,int,DataType)"/> method, for example, takes this type as a parameter to convert the <see cref="IDataField">data field</see> values to strings.
        /// </summary>
        DataFieldType DataType { get; }

        /// <summary>
        /// Gets a number representing the display priority of this <see cref="IDataField">data field</see>, relative to the values returned by the <see cref="DataField.DisplayPriority"/> property of other <see cref="IDataField">data fields</see> within the same <see cref="IDataChannelType">data channel type</see> to which this <see cref="IDataField">data field</see> belongs.
        /// </summary>
        int DisplayPriority { get; }

        /// <summary>
        /// Gets the current defaults of whether this field is displayed on the data view control when that control is used for "Live" data review and the user gets a summary (icon view) of recent data transactions.
        /// </summary>
        bool IsVisibleInLiveByDefault { get; }
        /// <summary>
        /// Gets the user setting of whether this field is displayed on the data view control when that control is used for "Live" data review and the user gets a summary (icon view) of recent data transactions.
        /// </summary>
        bool IsVisibleInLive { get; }

        /// <summary>
        /// Gets the current defaults of whether this field is displayed on the data search settings dialog when the user conducts a search, used for defining which fields are to be displayed in the dialog.
        /// </summary>
        bool IsVisibleInSearchSetupByDefault { get; }
        /// <summary>
        /// Gets the user setting of whether this field is shown in the data search settings dialog.
        /// It pairs with the default just above.
        /// </summary>
        bool IsVisibleInSearchSetup { get; }

        /// <summary>
        /// Gets the current defaults of whether this field is displayed on the data view control when that control is used for a data search resulting in a list of data transactions.
        /// </summary>
        bool IsVisibleInSearchResultsByDefault { get; }
        /// <summary>
        /// Gets the user setting of whether this field is displayed on the data view control when that control is used for a data search resulting in a list of data transactions.
        /// </summary>
        bool IsVisibleInSearchResults { get; }

        /// <summary>
        /// Gets the current defaults of whether this field is displayed in an output file during a data export.
        /// </summary>
        bool IsVisibleInExportByDefault { get; }
        /// <summary>
        /// Gets the user setting of whether this field is displayed in an output file during a data export.
        /// </summary>
        bool IsVisibleInExport { get; }

        /// <summary>
        /// Gets the setting of whether this field is summarized into the first line of the data transaction when it can never be edited and is not visible in any list.
        /// </summary>
        bool IsVisibleInSummary { get; }
        /// <summary>
        /// Gets the setting of whether this field is prefixed with its field name when it is shown in the summary line.
        /// </summary>
        bool IsFieldNamePrefixedInSummary { get; }

        /// <summary>
        /// Gets the setting of whether this field is available for use in grouping data in a data search.
        /// </summary>
        bool IsUsedForGrouping { get; }

        /// <summary>
        /// Gets the numerical priority used to determine how groupings are defined.
        /// If multiple fields are set with the same priority, the order will be as if the transactions are sorted, by this field priority, time, channel type, and ID.
        /// </summary>
        int GroupingPriority { get; }

        /// <summary>
        /// Gets the index to use when sorting fields in a like channel type
        /// </summary>
        int SortOrder { get; }

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from ALL data transactions currently in a DataSource.
        /// This method is used when you need a capture card input channel as well as a specified maximum number of data transaction values.
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="DataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType"/> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="max">
        /// Specifies the maximum number of <see cref="IDataField">data field</see> values to convert and return.  
        /// If unspecified (-1), all of the matching <see cref="IDataField">data field</see> values will be converted and returned.  
        /// If less than or equal to zero, or greater than the number of <see cref="IDataField">data field</see> values that match the other criteria, an exception will be raised.
        /// </param>
        System.Array GetValues(int max);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions between the specified <paramref name="start"/> 
        /// and <paramref name="end"/> time.  
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="DataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="start">Specifies the earliest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        /// <param name="end">Specifies the latest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        System.Array GetValues(DateTime start, DateTime end);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions from the time the
        /// last data transaction was returned by all underlying data sources of this <see cref="IDataChannelType">type of data channel</see> 
        /// minus the time span indicated, until that last data transaction.  
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value 
        /// converted to a string by using the <see cref="IDataField.DataType"/> property, as well as any data conversions dictated by the particular 
        /// vendor of this <see cref="IDataField">data field</see>'s <see cref="IDataChannelType">type of 
        /// data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="span">Specifies the <see cref="TimeSpan"/> used to calculate the <see cref="IDataTransaction.EventTime"/> range to include in the query.</param>
        System.Array GetValues(TimeSpan span);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions between the specified <paramref name="start"/> 
        /// and <paramref name="end"/> time.  
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="IDataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="start">Specifies the earliest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        /// <param name="end">Specifies the latest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        /// <param name="max">
        /// <para>
        /// Specifies the maximum number of <see cref="IDataField">data field</see> values to convert and return.  
        /// If unspecified (-1), all of the matching <see cref="IDataField">data field</see> values will be converted and returned.  
        /// If less than or equal to zero, or greater than the number of <see cref="IDataField">data field</see> values that match the other criteria, an exception will be raised.
        /// </para>
        /// <para>
        /// Note that this parameter is measured against ALL data transactions across all underlying devices matching this <see cref="IDataField">data field</see>'s <see cref="IDataChannelType">type of data channel</see>.
        /// </para>
        /// </param>
        System.Array GetValues(DateTime start, DateTime end, int max);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions from the time the 
        /// last data transaction was returned by all underlying data sources of this <see cref="IDataChannelType">type of data channel</see> 
        /// minus the time span indicated, until that last data transaction.  
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="IDataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="span">Specifies the <see cref="TimeSpan"/> used to calculate the <see cref="IDataTransaction.EventTime"/> range to include in the query.</param>
        /// <param name="max"><para>
        /// Specifies the maximum number of <see cref="IDataField">data field</see> values to convert and return.  
        /// If unspecified (-1), all of the matching <see cref="IDataField">data field</see> values will be converted and returned.  
        /// If less than or equal to zero, or greater than the number of <see cref="IDataField">data field</see> values that match the other criteria, an exception will be raised.
        /// </para>
        /// <para>
        /// Note that this parameter is measured against ALL data transactions across all underlying devices matching this <see cref="IDataField">data field</see>'s <see cref="IDataChannelType">type of data channel</see>.
        /// </para></param>
        System.Array GetValues(TimeSpan span, int max);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions on a <see cref="IDataChannel">specified capture card input</see>.  
        /// This method is used when you need a capture card input channel as well as a specified maximum number of data transaction values.
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="IDataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="channel">Specifies the specific <see cref="IDataChannel">data channel</see> used to query the data transactions.</param>
        /// <param name="max">
        /// Specifies the maximum number of <see cref="IDataField">data field</see> values to convert and return.  
        /// If unspecified (-1), all of the matching <see cref="IDataField">data field</see> values will be converted and returned.  
        /// If less than or equal to zero, or greater than the number of <see cref="IDataField">data field</see> values that match the other criteria, an exception will be raised.
        /// </param>
        System.Array GetValues(IDataChannel channel, int max);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions on the specified
        /// <see cref="IDataChannel">capture card input</see>, between the specified <paramref name="start"/> and <paramref name="end"/> time.  
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using 
        /// the <see cref="IDataField.DataType"/> property, as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="channel">Specifies the specific <see cref="IDataChannel">data channel</see> used to query the data transactions.</param>
        /// <param name="start">Specifies the earliest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        /// <param name="end">Specifies the latest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        System.Array GetValues(IDataChannel channel, DateTime start, DateTime end);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions received from the 
        /// specified <paramref name="span"/> before the most recent data transaction received from the specified 
        /// <see cref="IDataChannel">capture card input</see>.  
        /// This method is used when you need a capture card input channel and can specify a span backwards from the last data transaction event.
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="DataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="channel">Specifies the specific <see cref="IDataChannel">data channel</see> used to query the data transactions.</param>
        /// <param name="span">Specifies the <see cref="TimeSpan"/> used to calculate the <see cref="IDataTransaction.EventTime"/> range to include in the query.</param>
        System.Array GetValues(IDataChannel channel, TimeSpan span);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions on the specified 
        /// <see cref="IDataChannel">capture card input</see>, between the specified <paramref name="start"/> and <paramref name="end"/> time.  
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="IDataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="channel">Specifies the specific <see cref="IDataChannel">data channel</see> used to query the data transactions.</param>
        /// <param name="start">Specifies the earliest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        /// <param name="end">Specifies the latest <see cref="IDataTransaction.EventTime"/> to include in the query.</param>
        /// <param name="max">
        /// Specifies the maximum number of <see cref="IDataField">data field</see> values to convert and return.  
        /// If unspecified (-1), all of the matching <see cref="IDataField">data field</see> values will be converted and returned.  
        /// If less than or equal to zero, or greater than the number of <see cref="IDataField">data field</see> values that match the other criteria, an exception will be raised.
        /// </param>
        System.Array GetValues(IDataChannel channel, DateTime start, DateTime end, int max);

        /// <summary>
        /// Gets an array of rendered values of this <see cref="IDataField">data field</see>, derived from data transactions received from the
        /// specified <paramref name="span"/> before the most recent data transaction received from the specified 
        /// <see cref="IDataChannel">capture card input</see>.  
        /// This method is used when you need a capture card input channel and can specify a span backwards from the last data transaction event.  
        /// Each array entry contains the <see cref="IDataField">data field</see>'s value converted to a string by using the <see cref="IDataField.DataType"/> property, 
        /// as well as any data conversions dictated by the particular vendor of this <see cref="IDataField">data field</see>'s 
        /// <see cref="IDataChannelType">type of data channel</see> <see cref="IDataSource">data source</see>.
        /// </summary>
        /// <param name="channel">Specifies the specific <see cref="IDataChannel">data channel</see> used to query the data transactions.</param>
        /// <param name="span">Specifies the <see cref="TimeSpan"/> used to calculate the <see cref="IDataTransaction.EventTime"/> range to include in the query.</param>
        /// <param name="max">
        /// Specifies the maximum number of <see cref="IDataField">data field</see> values to convert and return.  
        /// If unspecified (-1), all of the matching <see cref="IDataField">data field</see> values will be converted and returned.  
        /// If less than or equal to zero, or greater than the number of <see cref="IDataField">data field</see> values that match the other criteria, an exception will be raised.
        /// </param>
        System.Array GetValues(IDataChannel channel, TimeSpan span, int max);
    }
}
