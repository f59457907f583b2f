/*
 * Describes one named, typed field that a data source exposes, without holding any of its values.
 * The source, name and type are fixed at construction, and the DataChannelType constructor
 * attaches the owning channel type afterwards. All display, visibility, grouping and sort settings
 * are stored in a per-field DisplayPriorityHelper and are read or written through it. Every
 * value-fetching overload throws NotSupportedException.
 */
using System;

using DS = GardaRia.ServiceReferences.TD;

namespace ObraNia.Sources
{
	/// <summary>
	/// Summary
	/// </summary>
  [Serializable]
	class DataField : IDataField
	{
    /// <summary>
    /// Required: the constructor rejects null, so Source is never null.
    /// </summary>
    private readonly IDataSource _source;
    private readonly string _name;
    private readonly DataFieldType _dataType;
    private DS.DisplayPriorityHelper _displayPriority;
    /// <summary>
    /// Null after construction; DataChannelType's constructor sets it to itself for each DataField
    /// in the fields it is given, so a field never passed there keeps null.
    /// </summary>
    private IDataChannelType _channelType;

    #region CONSTRUCTORS
    public DataField(IDataSource source, string name, DataFieldType dataType)
    {
      // Only the source is checked; name may be null and is stored as given.
      if (source == null)
      {
        throw new ArgumentNullException("source");
      }
      _source = source;
      _name = name;
      _dataType = dataType;
      // Each field gets a new helper, so changing one field's visibility or ordering through the
      // internal setters leaves every other field untouched; the starting values are whatever the
      // helper's defaults are.
      _displayPriority = new DS.DisplayPriorityHelper();
    }
    #endregion


    #region IDataField IMPLEMENTATION
    /// <summary>
    /// Gets the <see cref="IDataSource"/>.
    /// </summary>
    public IDataSource Source
    {
      get { return _source; }
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name
    {
      get { return _name; }
    }

    /// <summary>
    /// Gets the <see cref="IDataChannelType"/>.
    /// </summary>
    public IDataChannelType ChannelType
    {
      get { return _channelType; }
      internal set { _channelType = value; }
    }

    /// <summary>
    /// Gets the data type.
    /// </summary>
    public DataFieldType DataType
    {
      get { return _dataType; }
    }

    /// <summary>
    /// Has no setter here; DataChannelType.SetEquationProperties passes this value into each
    /// Property it builds for an equation.
    /// </summary>
    public int DisplayPriority
    {
      get { return _displayPriority.DisplayPriority; }
    }

		/// <summary>
		/// Each visibility setting comes as a ByDefault flag and a current flag, both stored in the
		/// helper; the setters are internal, so code outside this assembly can read them but not
		/// change them.
		/// </summary>
		public bool IsVisibleInLiveByDefault
		{
			get { return _displayPriority.IsVisibleInLiveByDefault; }
			internal set { _displayPriority.IsVisibleInLiveByDefault = value; }
		}

		public bool IsVisibleInLive
		{
			get { return _displayPriority.IsVisibleInLive; }
			internal set { _displayPriority.IsVisibleInLive = value; }
		}

		public bool IsVisibleInSearchSetupByDefault
		{
			get { return _displayPriority.IsVisibleInSearchSetupByDefault; }
			internal set { _displayPriority.IsVisibleInSearchSetupByDefault = value; }
		}

		public bool IsVisibleInSearchSetup
		{
			get { return _displayPriority.IsVisibleInSearchSetup; }
			internal set { _displayPriority.IsVisibleInSearchSetup = value; }
		}

		public bool IsVisibleInSearchResultsByDefault
		{
			get { return _displayPriority.IsVisibleInSearchResultsByDefault; }
			internal set { _displayPriority.IsVisibleInSearchResultsByDefault = value; }
		}

		public bool IsVisibleInSearchResults
		{
			get { return _displayPriority.IsVisibleInSearchResults; }
			internal set { _displayPriority.IsVisibleInSearchResults = value; }
		}

		public bool IsVisibleInExportByDefault
		{
			get { return _displayPriority.IsVisibleInExportByDefault; }
			internal set { _displayPriority.IsVisibleInExportByDefault = value; }
		}

		public bool IsVisibleInExport
		{
			get { return _displayPriority.IsVisibleInExport; }
			internal set { _displayPriority.IsVisibleInExport = value; }
		}

		public bool IsVisibleInSummary
		{
			get { return _displayPriority.IsVisibleInSummary; }
			internal set { _displayPriority.IsVisibleInSummary = value; }
		}

		public bool IsFieldNamePrefixedInSummary
		{
			get { return _displayPriority.IsFieldNamePrefixedInSummary; }
			internal set { _displayPriority.IsFieldNamePrefixedInSummary = value; }
		}
    
		public bool IsUsedForGrouping
		{
			get { return _displayPriority.IsUsedForGrouping; }
			internal set { _displayPriority.IsUsedForGrouping = value; }
		}
    
		/// <summary>
		/// Grouping priority and sort order live in the same helper as the visibility flags.
		/// </summary>
		public int GroupingPriority
    {
			get { return _displayPriority.GroupingPriority; }
			internal set { _displayPriority.GroupingPriority = value; }
    }

		public int SortOrder
		{
			get { return _displayPriority.SortOrder; }
			internal set { _displayPriority.SortOrder = value; }
		}

    /// <summary>
    /// Every GetValues overload throws NotSupportedException without looking at its arguments, so
    /// this class can describe a field but never supply its data.
    /// </summary>
    public Array GetValues(int max)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(DateTime start, DateTime end)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(TimeSpan span)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(DateTime start, DateTime end, int max)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(TimeSpan span, int max)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(IDataChannel channel, int max)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(IDataChannel channel, DateTime start, DateTime end)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(IDataChannel channel, TimeSpan span)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(IDataChannel channel, DateTime start, DateTime end, int max)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }

    public Array GetValues(IDataChannel channel, TimeSpan span, int max)
    {
      throw new NotSupportedException("GetValues is not supported.");
    }
    #endregion
	}
}
