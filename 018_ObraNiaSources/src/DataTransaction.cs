using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

using DS = GardaRia.ServiceReferences.TD;
using Integral.Common.Utility;

namespace ObraNia.Sources
{
  /// <summary>
  /// Summary
  /// </summary>
  [Serializable]
  [ImmutableObject(true)]
  public class DataTransaction : IEquatable<DataTransaction>
  {
    #region Private fields
    private long _id;
    private IDataChannel _channel;
    private DataTransactionItemCollection _items;
    private StreamCollection _streams;
    private List<Persistence.StreamReference> _streamRefs;
    private bool _alarmed;
    private int _severity;
    private DateTime _startTime;
    private int _startDaylightSavings;
    private DateTime _endTime;
    private int _endDaylightSavings;
    private int _timeZone;
    #endregion

    #region CONSTRUCTORS
    /// <summary>
    /// Builds a transaction from a service record; the channel is found by the hash code of the
    /// device GUID.
    /// </summary>
    internal DataTransaction(DataPointSource source, DS.Transaction info)
    {
      if (source == null)
      {
        throw new ArgumentNullException("source");
      }
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }
      _id = info.Id;
      _channel = source.DataChannels.FindByNumber(info.DeviceGuid.GetHashCode());
      _alarmed = info.Alarmed;
      _severity = info.Severity;
      _startDaylightSavings = info.StartDaylightSavingsBias;
      _startTime = info.StartTime;
      _endDaylightSavings = info.EndDaylightSavingsBias;
      _endTime = info.EndTime;
      _timeZone = info.TimeZoneBias;
      _items = new DataTransactionItemCollection();
      foreach (DS.TransactionItem item in info.TransactionItems)
      {
        _items.Add(new DataTransactionItem(_channel, item));
      }
      // Items are added first and then made read-only, so callers receive a collection they cannot
      // change.
      _items = _items.ToReadonly() as DataTransactionItemCollection;

      // Only stream references are kept here; stream objects are built later on the first read of
      // Streams.
      _streamRefs = new List<Persistence.StreamReference>(info.AssociatedStreams.Length);
      foreach (DS.LinkedSource linkedSrc in info.AssociatedStreams)
      {
        ObraNia.Sources.Persistence.SourceReference srcRef =
          new Persistence.SourceReference();
        srcRef.Type = "Recorder";
        srcRef.Name = linkedSrc.Name;
        srcRef.NetworkAddress = linkedSrc.NetworkId;
        srcRef.NetworkPort = linkedSrc.Port;
        srcRef.SystemAddress = linkedSrc.SystemNetworkId;
        // Every linked source gets the same fixed system port rather than a value from the record.
        srcRef.SystemPort = 18772;
        foreach (DS.LinkedStream linkedStream in linkedSrc.Streams)
        {
          ObraNia.Sources.Persistence.StreamReference strmRef =
            new ObraNia.Sources.Persistence.StreamReference();
          strmRef.Type = "Camera";
          strmRef.Id = linkedStream.Number.ToString();
          strmRef.Source = srcRef;
          _streamRefs.Add(strmRef);
        }
      }
    }

    internal DataTransaction(IDataChannel channel, long id, DataTransactionItemCollection items, bool alarmed, int severity, DateTime startTime, DateTime endTime, int startDaylightSavings, int endDaylightSavings, int timezone, StreamCollection streams)
    {
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }
      _channel = channel;
      _id = id;
      _alarmed = alarmed;
      _severity = severity;
      _startDaylightSavings = startDaylightSavings;
      _endDaylightSavings = endDaylightSavings;
      _startTime = startTime;
      _endTime = endTime;
      _timeZone = timezone;

      if (items == null)
      {
        items = new DataTransactionItemCollection();
      }
      _items = items.ToReadonly() as DataTransactionItemCollection;

      if (streams == null)
      {
        streams = new StreamCollection();
      }
      // This constructor fills the streams at once, so the lazy resolution in Streams is skipped.
      _streams = streams.ToReadonly() as StreamCollection;
    }

    internal DataTransaction(IDataChannel channel, long id, DataTransactionItemCollection items, bool alarmed, int severity, DateTime startTime, DateTime endTime, int startDaylightSavings, int endDaylightSavings, int timezone, IEnumerable<Persistence.StreamReference> associatedStreams)
    {
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }
      _channel = channel;
      _id = id;
      _alarmed = alarmed;
      _severity = severity;
      _startDaylightSavings = startDaylightSavings;
      _endDaylightSavings = endDaylightSavings;
      _startTime = startTime;
      _endTime = endTime;
      _timeZone = timezone;

      if (items == null)
      {
        items = new DataTransactionItemCollection();
      }
      _items = items.ToReadonly() as DataTransactionItemCollection;

      // With null associated streams, both the references and the streams stay null until Streams
      // builds an empty collection.
      if (associatedStreams != null)
      {
        _streamRefs = new List<Persistence.StreamReference>(associatedStreams);
      }
    }
    #endregion

    /// <summary>
    /// Gets the <see cref="ISource"/> object which created the transaction.
    /// </summary>
    public ISource Source
    {
      // Throws when the channel is null, which the service constructor allows if no channel
      // matched.
      get { return Channel.Source; }
    }

    public IDataChannel Channel
    {
      get { return _channel; }
    }

    /// <summary>
    /// Gets the ID.
    /// </summary>
    public long ID
    {
      get { return _id; }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="DataTransaction"/> is alarmed.
    /// </summary>
    /// <value><c>true</c> if alarmed; otherwise, <c>false</c>.</value>
    public bool Alarmed
    {
      get { return _alarmed; }
    }

    /// <summary>
    /// Gets the severity.
    /// </summary>
    /// <value>The severity.</value>
    public int Severity
    {
      get { return _severity; }
    }

    /// <summary>
    /// Gets the text.
    /// </summary>
    /// <value>The text.</value>
    public string Text
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        foreach (DataTransactionItem item in Items)
        {
          sb.Append(item.ToString());
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// Gets the items.
    /// </summary>
    /// <value>The items.</value>
    public DataTransactionItemCollection Items
    {
      get { return _items; }
    }

    /// <summary>
    /// Gets the streams.
    /// </summary>
    /// <value>The streams.</value>
    public StreamCollection Streams
    {
      get
      {
        // Locks on the instance so that two readers build the stream collection only once.
        lock (this)
        {
          if (_streams == null)
          {
            _streams = new StreamCollection();
            if (_streamRefs != null)
            {
              foreach (ObraNia.Sources.Persistence.StreamReference strmRef in _streamRefs)
              {
                IStream stream = strmRef.GetRealObject();
                // References that do not resolve to a stream are dropped without notice, so
                // Streams can hold fewer entries than there were references.
                if (stream != null)
                {
                  _streams.Add(stream);
                }
              }
            }
            // References are released after resolving; later reads return the cached collection.
            _streamRefs = null;
          }
        }
        return _streams;
      }
    }

    /// <summary>
    /// Lets callers check for streams without resolving them, since reading Streams builds them.
    /// </summary>
    public bool IsStreamsCreated
    {
      get { return _streams != null; }
    }

    /// <summary>
    /// Gets the bias in minutes of this transaction's time from UTC.
    /// </summary>
    public int TimeZone
    {
      get { return _timeZone; }
    }

    /// <summary>
    /// Gets the bias in minutes for daylight savings at the start of this transaction.
    /// </summary>
    public int StartDaylightSavings
    {
      get { return _startDaylightSavings; }
    }

    /// <summary>
    /// Gets the bias in minutes for daylight savings at the end of this transaction.
    /// </summary>
    public int EndDaylightSavings
    {
      get { return _endDaylightSavings; }
    }

    /// <summary>
    /// Gets the start time of the transaction in UTC.
    /// </summary>
    public DateTime StartTime
    {
      get { return _startTime; }
    }

    /// <summary>
    /// Gets the end time of the transaction in UTC.
    /// </summary>
    public DateTime EndTime
    {
      get { return _endTime; }
    }

    /// <summary>
    /// Gets the start time of the transaction in local time.
    /// </summary>
    public DateTime StartTimeLocal
    {
      get { return StartTime.ToLocalTime(); }
    }

    /// <summary>
    /// Gets the end time of the transaction in local time.
    /// </summary>
    public DateTime EndTimeLocal
    {
      get { return EndTime.ToLocalTime(); }
    }

    /// <summary>
    /// Gets the start time of the transaction as recorded in the archiving server.
    /// </summary>
    public DateTime StartTimeServer
    {
      // Server time is UTC plus the zone bias plus the start daylight bias, e.g. 12:00 with biases
      // -300 and 60 gives 08:00.
      get { return StartTime.AddMinutes(TimeZone + StartDaylightSavings); }
    }

    /// <summary>
    /// Gets the end time of the transaction as recorded in the archiving server.
    /// </summary>
    public DateTime EndTimeServer
    {
      // Uses the end daylight bias, which can differ from the start bias if the transaction spans
      // a daylight change.
      get { return EndTime.AddMinutes(TimeZone + EndDaylightSavings); }
    }

    public bool Equals(DataTransaction other)
    {
      if (other == null || GetType() != other.GetType())
      {
        return false;
      }
      // Two transactions are equal when they have the same channel and ID; times and items are not
      // compared.
      return object.Equals(Channel, other.Channel) && ID == other.ID;
    }

    public override bool Equals(object other)
    {
      return Equals(other as DataTransaction);
    }

    public override int GetHashCode()
    {
      // Hashing uses the ID only, which stays consistent with Equals because equal transactions
      // share an ID.
      return ID.GetHashCode();
    }

    public override string ToString()
    {
      return Text;
    }

    public ISearch ToSearch()
    {
      return ToSearch(true);
    }

    public ISearch ToSearch(bool includeThisDataChannel)
    {
      Search search = new Search();
      // Reading Streams here resolves the stream references if that has not happened yet.
      search.InputStreams.AddRange(Streams);
      if (includeThisDataChannel)
      {
        search.InputStreams.Add(Channel);
      }
      search.TimeStart = StartTime;
      search.TimeEnd = EndTime;
      return search;
    }
  }
}
